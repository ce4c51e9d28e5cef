/*
 * Three states for an app: new, installed, or needing an update.
 */
namespace ZENSANIA.Models.ServiceModel
{
   public enum AppStatus
    {
        /// <summary>
        /// Default value of the enum, since it is the first member and equals zero.
        /// </summary>
        New,
        Installed,
        Update
    }
}
