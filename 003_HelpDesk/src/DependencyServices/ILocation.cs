namespace HelpDesk.DependencyServices
{
    /// <summary>The device's location settings.</summary>
    public interface ILocation
    {
        /// <summary>Asks the user to switch location on.</summary>
        void EnableLocation();

        /// <summary>Opens the app's settings, where its permissions are granted.</summary>
        void OpenSetting();
    }
}
