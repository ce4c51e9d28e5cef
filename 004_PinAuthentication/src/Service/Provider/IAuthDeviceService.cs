/*
 * Same single asynchronous identifier lookup as IDeviceService, declared separately in this
 * namespace.
 */
using System.Threading.Tasks;

namespace PinAuthentication.Service.Provider
{
    public interface IAuthDeviceService
    {
        Task<string> GetIdentifier();
    }
}
