/*
 * Holds one cookie's name, value, path and domain. ToString formats all four into a single
 * bracketed line.
 */
using System;

namespace PinAuthentication
{
    public class CookieJar
    {
        public string Name { get; set; }

        public string Value { get; set; }

        public string Path { get; set; }

        public string Domain { get; set; }

        public override string ToString()
        {
            return String.Format("[CookieStorage: Name={0}, Value={1}, Path={2}, Domain={3}]", Name, Value, Path, Domain);
        }
    }
}
