/*
 * Declares a flag read by GetDeviceRegister and set, without any argument, by SetDeviceRegister.
 */
namespace ZENSANIA.DependencyServices
{
   public interface IDeviceRegister
   {
        bool GetDeviceRegister();
        void SetDeviceRegister();
   }
}
