/*
 * Base description of an HTTP request: endpoint, method, extra headers, body, file path and name,
 * plus flags for HTML responses and for not logging the response. Every member carries
 * IgnoreDataMember, so serialisers that honour it write only members declared elsewhere, such as
 * in derived types. Derived types can override GetFullEndpoint and call ValidatePropertyFilled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PinAuthentication
{
    public class RequestInfo
    {
        [IgnoreDataMember] public bool DontLogResponse;

        string _endpoint;

        [IgnoreDataMember]
        public string Endpoint
        {
            get { return _endpoint; }
            set { _endpoint = value; }
        }

        HttpMethod _httpMethod;

        [IgnoreDataMember]
        public HttpMethod HttpMethod
        {
            get { return _httpMethod; }
            set { _httpMethod = value; }
        }

        [IgnoreDataMember]
        public IDictionary<string, string> AdditionalRequestHeaders;

        [IgnoreDataMember]
        public string RequestBody { get; set; }

        [IgnoreDataMember]
        public bool IsHtmlResponse { get; set; }

        [IgnoreDataMember]
        public string FileFullPath { get; set; }

        [IgnoreDataMember]
        public string FileName { get; set; }

        /// <summary>
        /// Returns its input unchanged. Because it is virtual and protected, a derived type can
        /// override it to build a different URI.
        /// </summary>
        protected virtual string GetFullEndpoint(string endpointUri)
        {
            return endpointUri;
        }

        protected void ValidatePropertyFilled(object value, string propertyName)
        {
            // Only null fails, so an empty string passes. The message is prefixed with the runtime
            // type's name, not with RequestInfo.
            if (value == null)
            {
                throw new Exception(GetType().Name + " - Value required for property: " + propertyName);
            }
        }
    }
}
