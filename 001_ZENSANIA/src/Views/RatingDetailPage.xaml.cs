/*
 * Shows a star rating with an optional comment. The constructor builds a RatingPageViewModel from
 * its arguments, publishes it through the static DataModel.ratingPageViewModel, turns the rating
 * into star image flags, and only then binds it. Back presses are caught and passed to the view
 * model's BackButtonCheck. Any failure in setup or in back handling shows an error popup that
 * closes itself after about two seconds.
 */
using ZENSANIA.Model;
using ZENSANIA.ViewModel;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZENSANIA.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingDetailPage : ContentPage
    {
        public int rating_given;
        /// <summary>
        /// Stays null if InitializeComponent or the view model constructor throws.
        /// </summary>
        public RatingPageViewModel vm;

        public RatingDetailPage(int rating_given, string Comments, bool IsEditComment, int CommentID)
        {
            // Set before the try block, so the value is kept even when setup fails.
            this.rating_given = rating_given;
            try
            {
                InitializeComponent();
                vm = new RatingPageViewModel(this, rating_given, Comments, IsEditComment, CommentID);
                if (vm != null)
                {
                    // Each new page replaces the shared instance, so other code reaches the view
                    // model of the latest page.
                    DataModel.ratingPageViewModel = vm;
                }
                DataModel.ratingPageViewModel.Rating = rating_given;
                // rating_given Star Set
                if (rating_given == 1)
                {
                    // Stars fill from the first one. For example, 3 sets First, Second and Third,
                    // and leaves Fourth and Last untouched. A value outside 0–5 sets no flag here.
                    vm.FirsrtImage = true;
                }
                if (rating_given == 2)
                {
                    vm.FirsrtImage = true;
                    vm.SecondImage = true;
                }
                if (rating_given == 3)
                {
                    vm.FirsrtImage = true;
                    vm.SecondImage = true;
                    vm.ThirdImage = true;
                }
                if (rating_given == 4)
                {
                    vm.FirsrtImage = true;
                    vm.SecondImage = true;
                    vm.ThirdImage = true;
                    vm.FourthImage = true;
                }
                if(rating_given == 5)
                {
                    vm.FirsrtImage = true;
                    vm.SecondImage = true;
                    vm.ThirdImage = true;
                    vm.FourthImage = true;
                    vm.LastImage = true;
                }
                // Only a rating of 0 clears all five flags here.
                if (rating_given == 0)
                {
                    vm.FirsrtImage = false;
                    vm.SecondImage = false;
                    vm.ThirdImage = false;
                    vm.FourthImage = false;
                    vm.LastImage = false;
                }
                // Binding comes after the flags, so the view reads the finished star state when it
                // first attaches.
                BindingContext = vm;
            }
            catch (Exception)
            {
                Navigation.PushPopupAsync(new PinAuthentication.Views.AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, TextAlignment.Center), true);
                // The delay's continuation goes back to the main thread before it pops the popup.
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync(true)));
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // A page whose constructor failed has no view model; back then just leaves it.
                    if (vm == null)
                        await Navigation.PopAsync();
                    else
                        vm.BackButtonCheck(this);
                    return;
                });
            }
            catch (Exception)
            {
                Navigation.PushPopupAsync(new PinAuthentication.Views.AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator", null, "", 0, false, TextAlignment.Center), true);
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => Navigation.PopPopupAsync(true)));
            }
            // Returning true marks the back press as handled, so the platform does not pop the
            // page itself.
            return true;
        }
    }
}
