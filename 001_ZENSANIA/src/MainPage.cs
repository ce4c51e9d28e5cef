/*
 * A Xamarin.Forms page whose constructor only runs InitializeComponent.
 */
using Xamarin.Forms;

namespace ZENSANIA
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
