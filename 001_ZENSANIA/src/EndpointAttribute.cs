/*
 * Attribute pairing an endpoint string with the HTTP method used to call it. The method is GET
 * unless the constructor is given another one.
 */
using System;

namespace ZENSANIA
{
    public class EndpointAttribute : Attribute
    {
        #region Public Properties
        public string Endpoint { get; set; }

        public HttpMethod HttpMethod { get; set; }
        #endregion

        #region Constructors
        public EndpointAttribute(string endpoint, HttpMethod httpMethod = HttpMethod.GET)
        {
            this.Endpoint = endpoint;
            this.HttpMethod = httpMethod;
        }
        #endregion
    }
    
}
