/*
 * Code-behind of the home page: it hides the navigation bar, binds to a HomePageViewModel made
 * with this page and its Navigation, and hands every OnAppearing on to that view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace HelpDesk.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        readonly HomePageViewModel vm;

        public HomePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindingContext = vm = new HomePageViewModel(this, Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            vm.OnAppearing();
        }
    }
}
