/*
 * Static wrapper over the Plugin.Settings store; IsRegistered reads and writes a string under the
 * key "IsRegistered" and reads as empty when unset.
 */
using System.Collections.Generic;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace ZENSANIA.Helpers
{
    public static class Settings
    {
        static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        public static string IsRegistered
        {
            get { return AppSettings.GetValueOrDefault("IsRegistered", string.Empty); }
            set { AppSettings.AddOrUpdateValue("IsRegistered", value); }
        }
    }
}
