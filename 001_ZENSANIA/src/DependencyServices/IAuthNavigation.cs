/*
 * Contract with one navigation call that takes a token and a generic-login flag.
 */
namespace ZENSANIA.DependencyServices
{
   public interface IAuthNavigation
   {
        void NavigateToHomePage(string token,bool IsGenericLogin);
   }
}
