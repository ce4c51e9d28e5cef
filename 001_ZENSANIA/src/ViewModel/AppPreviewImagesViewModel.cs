/*
 * Backs a full-screen screenshot carousel. The constructor sets layout values for each platform,
 * then fills AppScreenShotsLists from the URLs in AppLandingdetailPageData.Table2 and moves
 * ImagePosition to the entry whose URI matches the image passed in. LoadAppScreenshots drives the
 * fill, adding one entry per row through LoadAppPreviewImages. It calls BindPosition only after
 * all rows are added, so the position search sees the complete list. A failure in the constructor,
 * the back command or the loading steps shows an alert popup that is popped two seconds later, and
 * EnumerableExtensions adds a position lookup for any sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using static ZENSANIA.Model.DataModel;
using PinAuthentication.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace ZENSANIA.ViewModel
{
    public class AppPreviewImagesViewModel : BaseViewModel
    {
        public Command PositionCommand { get; protected set; }
        public INavigation navigation;
        /// <summary>
        /// The image given to the constructor; BindPosition reads it as a UriImageSource and looks
        /// for its URI among the loaded screenshots.
        /// </summary>
        public ImageSource _imageSource;

        int _CarouselRowSpan;
        public int CarouselRowSpan
        {
            get
            {
                return this._CarouselRowSpan;
            }
            set
            {
                SetProperty(ref _CarouselRowSpan, value);
            }
        }

        int _imagePosition;
        public int ImagePosition
        {
            get
            {
                return this._imagePosition;
            }
            set
            {
                SetProperty(ref _imagePosition, value);
            }
        }

        public ICommand BackButtonClicked { get; set; }

        bool _NavBarVisible;
        public bool NavBarVisible
        {
            get
            {
                return this._NavBarVisible;
            }
            set
            {
                SetProperty(ref this._NavBarVisible, value);
            }
        }

        double _CarousleTranslationY;
        public double CarousleTranslationY
        {
            get
            {
                return this._CarousleTranslationY;
            }
            set
            {
                SetProperty(ref this._CarousleTranslationY, value);
            }
        }

        double _CarouselHeightRequest;

        public double CarouselHeightRequest
        {
            get
            {
                return this._CarouselHeightRequest;
            }
            set
            {
                SetProperty(ref this._CarouselHeightRequest, value);
            }
        }
        ObservableCollection<AppPreviewImages> _appScreenShotsLists;
        public ObservableCollection<AppPreviewImages> AppScreenShotsLists
        {
            get
            {
                return _appScreenShotsLists;
            }
            set
            {
                _appScreenShotsLists = value;
                // Unlike the other properties, this setter raises the change event by hand, even
                // when the same collection is assigned again.
                OnPropertyChanged("AppScreenShotsLists");
            }
        }
        public AppPreviewImagesViewModel(INavigation navigation, ImageSource imageSource)
        {
            try
            {
                BackButtonClicked = new Command(() => BackButtonClickedAsync());
                _imageSource = imageSource;
                this.navigation = navigation;
                // ToLower lets the check match the platform name in any letter case. On Android
                // the navigation bar is hidden, the carousel spans two rows and is raised by 5
                // units, and its height request grows by 3 from its current value, which is still
                // 0 here, so it becomes 3.
                if (Device.RuntimePlatform.ToLower() == "android")
                {
                    NavBarVisible = false;
                    CarousleTranslationY = -5;
                    CarouselHeightRequest = CarouselHeightRequest + 3;
                    CarouselRowSpan = 2;
                }
                else
                {
                    CarouselRowSpan = 1;
                    NavBarVisible = true;
                }
                // The collection must exist before loading starts, because LoadAppPreviewImages
                // adds to it and BindPosition reads it.
                AppScreenShotsLists = new ObservableCollection<AppPreviewImages>();
                // LoadAppScreenshots is async void and is not awaited, so the constructor can
                // return before the list is filled.
                LoadAppScreenshots();
                PositionCommand = new Command(() =>
                {

                });

            }
            catch (Exception ex)
            {
                // A constructor cannot await, so the popup push is started without waiting and its
                // removal is scheduled on the main thread after two seconds.
                navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                Task.Delay(2000).ContinueWith(t => Device.BeginInvokeOnMainThread(() => navigation.PopPopupAsync()));

            }
        }

        public override void InitialiseVM(ContentPage _cp)
        {

        }
        public override void PopulateFromModel()
        {

        }

        public override void SyncToModel()
        {

        }

        async void BackButtonClickedAsync()
        {
            try
            {
                // Pops the top modal page from the navigation stored by the constructor.
                await this.navigation.PopModalAsync();

            }
            catch (Exception ex)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                await Task.Delay(2000);
                await navigation.PopPopupAsync();
            }
        }


        /// <summary>
        /// Compares each entry's absolute URI with the constructor's image and sets ImagePosition
        /// to the index of a match. The loop does not stop at a match, so with duplicate URIs the
        /// last one wins: URLs [a, b, a] searched for a give 2. With no match or an empty list,
        /// ImagePosition keeps its previous value. Any exception is rethrown to the caller.
        /// </summary>
        public void BindPosition()
        {
            try
            {
                if (AppScreenShotsLists != null && AppScreenShotsLists.Count != 0)
                {
                    var imgsource = _imageSource as UriImageSource;

                    for (int i = 0; i < AppScreenShotsLists.Count; i++)
                    {
                        UriImageSource imageSource = AppScreenShotsLists[i].image as UriImageSource;

                        if (imageSource.Uri.AbsoluteUri == imgsource.Uri.AbsoluteUri)
                        {
                            ImagePosition = i;

                        }
                    }

                }
            }
            catch (Exception ec)
            {

                throw ec;

            }
        }
        /// <summary>
        /// Gets the stream of a StreamImageSource by waiting on its task. The cast throws for any
        /// other ImageSource type.
        /// </summary>
        public System.IO.Stream GetStreamLength(ImageSource imageSource)
        {
            StreamImageSource streamImageSource = (StreamImageSource)imageSource;
            System.Threading.CancellationToken cancellationToken = System.Threading.CancellationToken.None;
            Task<System.IO.Stream> task = streamImageSource.Stream(cancellationToken);
            System.IO.Stream stream = task.Result;
            return stream;
        }

        async void LoadAppScreenshots()
        {
            try
            {
                // Without a connection nothing is loaded and BindPosition is not called, so the
                // list stays empty.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                {
                    if (AppLandingdetailPageData.Table2 != null && AppLandingdetailPageData.Table2.Count != 0)
                    {

                        // Each URL is awaited in turn, so the list order follows the order of
                        // Table2.
                        for (int i = 0; i < AppLandingdetailPageData.Table2.Count(); i++)
                        {
                            await LoadAppPreviewImages(AppLandingdetailPageData.Table2[i].ImageURL);
                        }
                    }
                    BindPosition();
                }
            }
            catch (Exception ex)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                await Task.Delay(2000);
                await navigation.PopPopupAsync();
            }
        }

        /// <summary>
        /// Wraps one URL in an AppPreviewImages entry and appends it. On the normal path nothing is
        /// awaited, so the method completes synchronously.
        /// </summary>
        public async Task LoadAppPreviewImages(string ImageUrl)
        {
            try
            {
                AppPreviewImages appPreviewImages = new AppPreviewImages();
                appPreviewImages.image = ImageUrl;
                AppScreenShotsLists.Add(appPreviewImages);
            }
            catch (Exception ex)
            {
                await navigation.PushPopupAsync(new AuthAlertPopup("ZENSANIA", null, "Something went wrong. Please contact administrator"));
                await Task.Delay(2000);
                await navigation.PopPopupAsync();
            }
        }
    }
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Passing null makes the overload below use the default equality comparer.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> obj, T value)
        {
            return obj.IndexOf(value, null);
        }

        /// <summary>
        /// Pairs each element with its position and takes the first element the comparer matches.
        /// It returns that position, or -1 when nothing matches or the sequence is empty. For ["x",
        /// "y", "x"] searched for "x" the result is 0.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> obj, T value, IEqualityComparer<T> comparer)
        {
            comparer = comparer ?? EqualityComparer<T>.Default;

            Pair<T, int> pair = obj
                .Select((a, i) => new Pair<T, int>(a, i))
                .FirstOrDefault(x => comparer.Equals(x.a, value));

            if (pair != null)
            {
                return pair.i;
            }
            return -1;
        }


    }

}
