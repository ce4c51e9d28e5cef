/*
 * Holds one cookie's name, value, path and domain, and ToString formats all four into a single
 * bracketed line.
 */
namespace ZENSANIA
{
    public class CookieJar
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Path { get; set; }
        public string Domain { get; set; }

        public override string ToString()
        {
            return $"[CookieStorage: Name={Name}, Value={Value}, Path={Path}, Domain={Domain}]";
        }
    }
}
