/*
 * Attribute pairing an endpoint string with an HTTP method. The method defaults to GET when only
 * the endpoint is given.
 */
using System;

namespace PinAuthentication
{
    public class EndpointAttribute : Attribute
    {
        public string Endpoint { get; set; }

        public HttpMethod HttpMethod { get; set; }

        public EndpointAttribute(string endpoint, HttpMethod httpMethod = HttpMethod.GET)
        {
            Endpoint = endpoint;
            HttpMethod = httpMethod;
        }
    }
}
