/*
 * Holds the star picker's state for one review. A star tap sets Rating and the five star flags
 * through SetStars. SubmitAsync checks that a star was chosen and sends either an edit of an
 * existing review or a new one; on success it sets App.IsDetailRefresh, raises Saved and leaves
 * the page. BackButtonCheck compares the current values with those the page opened with and asks
 * before a change is discarded.
 */
using System;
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
    /// View model for the star picker and review box: a new review of the app on the detail page,
    /// or an edit of one of the user's own reviews.
    /// </summary>
    public class RatingPageViewModel : BaseViewModel
    {
        #region Declaration

        RatingDetailPage _page;
        bool _isEditComment;
        int _commentId;
        /// <summary>
        /// The values the page opened with, kept for BackButtonCheck; a null comment is stored as
        /// "" so null and empty compare equal.
        /// </summary>
        string _originalComment;
        int _originalRating;

        public ICommand StarClicked { get; set; }
        public ICommand SubmitClicked { get; set; }

        /// <summary>Raised with the rating and text once the service has saved them.</summary>
        public event Action<int, string> Saved;

        #endregion

        #region Constructor

        public RatingPageViewModel(RatingDetailPage page, int rating, string comments, bool isEditComment, int commentId)
        {
            _page = page;
            _isEditComment = isEditComment;
            _commentId = commentId;
            _originalRating = rating;
            _originalComment = comments ?? "";
            Comment = comments;
            // The star's parameter arrives as text, such as "3", and becomes the number 3.
            StarClicked = new Command<string>(star => SetStars(Convert.ToInt32(star)));
            SubmitClicked = new Command(async () => await SubmitAsync());
        }

        #endregion

        #region Properties

        int _Rating;
        public int Rating { get { return _Rating; } set { SetProperty(ref _Rating, value); } }

        string _Comment;
        public string Comment { get { return _Comment; } set { SetProperty(ref _Comment, value); } }

        bool _FirsrtImage;
        public bool FirsrtImage { get { return _FirsrtImage; } set { SetProperty(ref _FirsrtImage, value); } }

        bool _SecondImage;
        public bool SecondImage { get { return _SecondImage; } set { SetProperty(ref _SecondImage, value); } }

        bool _ThirdImage;
        public bool ThirdImage { get { return _ThirdImage; } set { SetProperty(ref _ThirdImage, value); } }

        bool _FourthImage;
        public bool FourthImage { get { return _FourthImage; } set { SetProperty(ref _FourthImage, value); } }

        bool _LastImage;
        public bool LastImage { get { return _LastImage; } set { SetProperty(ref _LastImage, value); } }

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
        /// Each flag shows whether that star is filled: 3 fills the first three and clears the
        /// fourth and last, 0 clears all, and anything above 5 fills all.
        /// </summary>
        void SetStars(int rating)
        {
            Rating = rating;
            FirsrtImage = rating >= 1;
            SecondImage = rating >= 2;
            ThirdImage = rating >= 3;
            FourthImage = rating >= 4;
            LastImage = rating >= 5;
        }

        async Task SubmitAsync()
        {
            INavigation navigation = _page.Navigation;
            // Without at least one star, nothing is sent.
            if (Rating < 1)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Please select a rating", null, "OK", 0, true));
                return;
            }
            // The app ID and details ID come from the shared DataModel.AppLandingdetailPageData,
            // so the review goes to the app stored there.
            var info = DataModel.AppLandingdetailPageData.Table[0];
            bool saved;
            if (_isEditComment)
            {
                var request = new EditCommentAPIReq();
                request.appReview.UserId = UserId;
                request.appReview.CommentId = _commentId;
                request.appReview.AppId = info.AppID;
                request.appReview.Comment = Comment ?? "";
                request.appReview.DeviceOS = DeviceOS;
                request.appReview.UserRating = Rating;
                // An edit counts as saved only when the service answers exactly "Success".
                saved = await WebServiceMethods.EditComment(request) == "Success";
            }
            else
            {
                string commentId = await WebServiceMethods.SendComments(new CommentsSend
                {
                    UserId = UserId,
                    AppDetailsId = info.AppDetailsID,
                    Comment = Comment ?? "",
                    UserRating = Rating.ToString()
                });
                // A new review counts as saved when the service returns a comment ID that is
                // neither empty nor "0".
                saved = !string.IsNullOrEmpty(commentId) && commentId != "0";
            }
            if (!saved)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Your review could not be saved. Please try again later", null, "OK", 0, true));
                return;
            }
            // The flag tells the detail page's next load to close its popup.
            App.IsDetailRefresh = true;
            // Saved is raised before the page is popped, so a listener such as the reviews list
            // updates its entry first; a null comment is passed as "".
            Saved?.Invoke(Rating, Comment ?? "");
            await navigation.PopAsync();
        }

        /// <summary>
        /// Back leaves the page; with unsaved changes it asks first. Gives true when the page was
        /// left.
        /// </summary>
        public async Task<bool> BackButtonCheck(RatingDetailPage page)
        {
            // For example, a page opened with 4 stars and no comment, now holding 4 stars and an
            // empty box, counts as unchanged.
            bool changed = Rating != _originalRating || (Comment ?? "") != _originalComment;
            // DisplayAlert gives true for Yes; No keeps the page and returns false.
            if (changed && !await page.DisplayAlert("ZENSANIA", "Discard your review?", "Yes", "No"))
            {
                return false;
            }
            await page.Navigation.PopAsync();
            return true;
        }

        #endregion
    }
}
