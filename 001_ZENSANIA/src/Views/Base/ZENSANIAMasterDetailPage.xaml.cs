/*
 * Builds the app's master-detail shell page: it hides its navigation bar, publishes itself through
 * a static App field, and on iOS dims the detail page while the master pane is open.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENSANIA.Views.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZENSANIAMasterDetailPage : MasterDetailPage
    {
        public ZENSANIAMasterDetailPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            // Stores this instance statically so it can be reached without a page reference.
            App.MasterNavigationpage = this;

            IsPresentedChanged += ZENSANIAMasterDetailPage_IsPresentedChanged;
        }

        private void ZENSANIAMasterDetailPage_IsPresentedChanged(object sender, System.EventArgs e)
        {
            // Only iOS changes opacity: 0.5 while presented, 1 when closed.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (this.IsPresented)
                {
                    this.Detail.Opacity = 0.5;
                }
                else
                {
                    this.Detail.Opacity = 1;
                }
            }
        }
    }
}
