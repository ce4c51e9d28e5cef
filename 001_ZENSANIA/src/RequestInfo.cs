/*
 * Describes one outgoing HTTP call through its endpoint, method, body, extra headers, file path
 * and name, and flags for how the response is treated. Subclasses can override GetFullEndpoint to
 * build the final address. They can call ValidatePropertyFilled to make a value required, which
 * throws when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZENSANIA
{
    /// <summary>
    /// Describes one outgoing call; members marked IgnoreDataMember stay out of data contract
    /// serialisation, while ZENSANIACredentials remains included.
    /// </summary>
    public class RequestInfo
    {
        [IgnoreDataMember]
        public bool DontLogResponse;

        private string _endpoint;
        private HttpMethod _httpMethod;
        public string ZENSANIACredentials;
        [IgnoreDataMember]
        public IDictionary<string, string> AdditionalRequestHeaders;

        [IgnoreDataMember]
        public string Endpoint
        {
            get => _endpoint;
            set => _endpoint = value;
        }

        [IgnoreDataMember]
        public HttpMethod HttpMethod
        {
            get => _httpMethod;
            set => _httpMethod = value;
        }

        [IgnoreDataMember]
        public string RequestBody { get; set; }

        [IgnoreDataMember]
        public bool IsHtmlResponse { get; set; }

        [IgnoreDataMember]
        public string FileFullPath { get; set; }

        [IgnoreDataMember]
        public string FileName { get; set; }
        /// <summary>
        /// The base returns the endpoint unchanged, so a relative path stays relative unless a
        /// subclass adds to it.
        /// </summary>
        protected virtual string GetFullEndpoint(string endpointUri)
        {
            return endpointUri;
        }

        /// <summary>
        /// Only null is rejected, so an empty string passes. The plain Exception names the concrete
        /// subclass and the property.
        /// </summary>
        protected void ValidatePropertyFilled(object value, string propertyName)
        {
            if (value == null)
            {
                throw new Exception($"{GetType().Name} - Value required for property: {propertyName}");
            }
        }
    }
}
