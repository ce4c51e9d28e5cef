/*
 * Asynchronously yields a device identifier string, with the same signature as IAuthDeviceService.
 */
using System.Threading.Tasks;

namespace ZENSANIA.Service.Provider
{
    public interface IDeviceService
    {
        Task<string> GetIdentifier();
    }
}
