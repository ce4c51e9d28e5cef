/*
 * Loads the light theme resource dictionary from its compiled XAML. Any exception thrown while
 * loading is caught and ignored.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENSANIA.Resources_Style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : Xamarin.Forms.ResourceDictionary
    {
        public LightTheme()
        {
            try
            {
                InitializeComponent();
            }
            catch (System.Exception)
            {
            }
        }
    }
}
