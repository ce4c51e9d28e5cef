/*
 * A contract for asking whether a network connection is currently available.
 */
namespace ZENSANIA
{
    public interface INetworkConnection
    {
        bool CheckNetworkConnection();
    }
}
