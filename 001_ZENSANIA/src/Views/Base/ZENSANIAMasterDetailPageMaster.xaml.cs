using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZENSANIA.ViewModel;

namespace ZENSANIA.Views.Base
{
    /// <summary>
    /// Menu master page xaml.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ZENSANIAMasterDetailPageMaster : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:ZENSANIA.Views.Base.ZENSANIAMasterDetailPageMaster"/> class.
        /// </summary>
        public ZENSANIAMasterDetailPageMaster()
        {
            InitializeComponent();

            // Every binding in the XAML, from the user name to the menu commands and login/logout
            // visibility, resolves against this view model.
            BindingContext = new ZENSANIASideMenuViewModel(this.Navigation, this);
        }
    }
}
