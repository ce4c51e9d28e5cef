namespace PinAuthentication.DependencyServices
{
    /// <summary>
    /// Closes the app; each platform project implements it.
    /// </summary>
    public interface IAuthAppClose
    {
        void CloseApp();
    }
}
