namespace PinAuthentication
{

    /// <summary>
    /// The verbs a RequestInfo or an Endpoint names; the same set as ZENSANIA.HttpMethod.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        FILE_DOWNLOAD,
        FILE_UPLOAD,
        DELETE
    }
}
