/*
 * Names the request kinds, including file transfers alongside the standard verbs.
 */
namespace ZENSANIA
{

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
