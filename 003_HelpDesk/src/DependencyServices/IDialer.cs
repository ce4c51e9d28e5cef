namespace HelpDesk.DependencyServices
{
    public interface IDialer
    {
        /// <summary>Opens the phone's dialer with the number.</summary>
        bool Dial(string number);
    }
}
