/*
 * Shows an app's reviews and lets the user edit or delete one. Edit opens the star picker in edit
 * mode and, once it saves, writes the new rating and text into the same Comments object. Delete
 * asks through a popup and calls the service. On success it removes the review from CommentsLists,
 * the collection instance the caller passed in, and sets App.IsDetailRefresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using ZENSANIA.Model;
using ZENSANIA.Models.ServiceModel;
using ZENSANIA.Views;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace ZENSANIA.ViewModel
{
    /// <summary>
    /// View model for the list of an app's reviews; the user's own can be edited and deleted.
    /// </summary>
    public class ReadAllCommentsViewModel : BaseViewModel
    {
        #region Declaration

        protected ContentPage _page;

        public ICommand BackButtonClicked { get; set; }
        public ICommand DeleteCommentsClicked { get; set; }
        public ICommand EditCommentsClicked { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The public constructor forwards to the protected one, which accepts any ContentPage so a
        /// subclass can reuse this logic with another page.
        /// </summary>
        public ReadAllCommentsViewModel(ObservableCollection<Comments> commentsLists, ReadAllCommentsPage page) : this(commentsLists, (ContentPage)page)
        {
        }

        protected ReadAllCommentsViewModel(ObservableCollection<Comments> commentsLists, ContentPage page)
        {
            _page = page;
            CommentsLists = commentsLists;
            BackButtonClicked = new Command(async () => await _page.Navigation.PopAsync());
            DeleteCommentsClicked = new Command<Comments>(async comment => await DeleteAsync(comment));
            EditCommentsClicked = new Command<Comments>(async comment => await EditAsync(comment));
        }

        #endregion

        #region Properties

        ObservableCollection<Comments> _CommentsLists;
        public ObservableCollection<Comments> CommentsLists { get { return _CommentsLists; } set { SetProperty(ref _CommentsLists, value); } }

        #endregion

        #region Methods

        public override void InitialiseVM(ContentPage _cp)
        {
        }

        public override void PopulateFromModel()
        {
        }

        public override void SyncToModel()
        {
        }

        /// <summary>
        /// Opens the review for editing; once the service has the edit, the list shows it.
        /// </summary>
        async Task EditAsync(Comments comment)
        {
            // User_AppRating is stored as text, such as "4", and is turned into the number the
            // picker expects.
            var page = new RatingDetailPage(Convert.ToInt32(comment.User_AppRating), comment.CommentsDescription, true, comment.CommentsID);
            // The saved rating goes back into the object as text, matching how it was stored.
            page.vm.Saved += (rating, text) =>
            {
                comment.User_AppRating = rating.ToString();
                comment.CommentsDescription = text;
            };
            await _page.Navigation.PushAsync(page);
        }

        /// <summary>
        /// Asks first; Yes deletes the review on the service and from the list.
        /// </summary>
        async Task DeleteAsync(Comments comment)
        {
            var popup = new DeleteConfirmationPopUp("Delete review", "Do you want to delete your review?");
            popup.ActionEvent += async (sender, e) =>
            {
                // The answer is read from the text of the button inside the frame that raised the
                // event. The popup closes first, and any answer but "Yes" stops there.
                string answer = ((sender as Frame).Content as Button).Text;
                await _page.Navigation.PopPopupAsync();
                if (answer != "Yes")
                {
                    return;
                }
                // The request identifies the user by the first user-details row's User_GlobalID
                // and the app by DataModel.AppLandingdetailPageData.
                var request = new DeleteCommentsReq { NTLoginID = DataModel.userdetails.Table[0].User_GlobalID };
                request.appReview.DeviceOS = DeviceOS;
                request.appReview.AppId = DataModel.AppLandingdetailPageData.Table[0].AppID;
                request.appReview.CommentId = comment.CommentsID;
                // Only an exact "Success" removes the review and flags the detail page for a
                // refresh; otherwise the list stays as it is and an alert shows.
                if (await WebServiceMethods.DeleteComments(request) == "Success")
                {
                    CommentsLists.Remove(comment);
                    App.IsDetailRefresh = true;
                }
                else
                {
                    await _page.Navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Your review could not be deleted. Please try again later", null, "OK", 0, true));
                }
            };
            await _page.Navigation.PushPopupAsync(popup);
        }

        #endregion
    }
}
