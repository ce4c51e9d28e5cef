/*
 * Shows a rating as a horizontal row of five star images, followed by an optional review count in
 * parentheses. Changes to the bindable Rating and Reviews properties trigger redraws through their
 * property-changed callbacks, and both redraw paths pick each star's image from GetStarFileName.
 * The constructor must build the images and the label first, because both update methods index
 * into them.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Globalization;

namespace ZENSANIA.Controls
{
    public class RatingStars : ContentView
    {
        
        /// <summary>
        /// Set only for the length of one GetStarFileName call in updateStarsDisplay, so that call
        /// returns the half-star image; it is cleared right after.
        /// </summary>
        public bool IsContainsHalfValue;
        /// <summary>
        /// Any change redraws the stars; the default of zero shows all five grey.
        /// </summary>
        public static BindableProperty RatingProperty = BindableProperty.Create<RatingStars, decimal>(ctrl => ctrl.Rating, decimal.Zero, defaultBindingMode: BindingMode.TwoWay
        , propertyChanged: (bindable, oldValue, newValue) =>
        {
            ((RatingStars)bindable).updateStarsDisplay();
        });
        /// <summary>
        /// The default of zero does not fire this callback, so the first star images come from
        /// GenerateDisplay calling updateReviewsDisplay directly.
        /// </summary>
        public static BindableProperty ReviewsProperty = BindableProperty.Create<RatingStars, int>(ctrl => ctrl.Reviews, 0, defaultBindingMode: BindingMode.TwoWay
         , propertyChanged: (bindable, oldValue, newValue) =>
         {
             ((RatingStars)bindable).updateReviewsDisplay();
         });

        Label ReviewsLabel { get; set; }
        List<Image> StarImages { get; set; }

        public decimal Rating
        {
            get { return (decimal)GetValue(RatingStars.RatingProperty); }
            set { SetValue(RatingStars.RatingProperty, value); }
        }
        public int Reviews
        {
            get { return (int)GetValue(RatingStars.ReviewsProperty); }
            set { SetValue(RatingStars.ReviewsProperty, value); }
        }
        public RatingStars()
        {
            GenerateDisplay();
        }
        public void GenerateDisplay()
        {
            try
            {
                #region Reviews Display
                ReviewsLabel = new Label()
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                };
                #endregion

                #region Rating Display
                StarImages = new List<Image>();
                for (int i = 0; i < 5; i++)
                {
                    StarImages.Add(new Image());
                } 
                #endregion

                StackLayout starStackLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Children =
                    {
                        StarImages[0],
                        StarImages[1],
                        StarImages[2],
                        StarImages[3],
                        StarImages[4],
                        ReviewsLabel
                    }
                };
                // With Reviews still zero, this takes the branch that assigns every star image,
                // which gives the initial grey row.
                updateReviewsDisplay();
                starStackLayout.HeightRequest = 20;
                Content = starStackLayout;
            }
            catch (Exception)
            {
                
            }
        }

        public void updateReviewsDisplay()
        {
            try
            {
                // A positive count shows as " (12)" for 12, and a negative one clears the text;
                // zero leaves the label text untouched and instead redraws the stars from Rating.
                if (Reviews != 0)
                    ReviewsLabel.Text = Reviews > 0 ? " (" + Convert.ToString(Reviews) + ")" : "";
                else
                {
                    for (int i = 0; i < StarImages.Count; i++)
                    {
                        StarImages[i].Source = GetStarFileName(i);
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        public void updateStarsDisplay()
        {
            try
            {
                // Formats to exactly two decimals with a dot separator, so 3.5 becomes "3.50",
                // giving a whole part of 3 and a fraction of 50.
                var ratings = Rating.ToString("0.00", CultureInfo.InvariantCulture).Split('.');
                // Decimal should occupy ratings[0] and fraction occupy ratings[1] if we divide it with culture invariant
                var decimalpart = int.Parse(ratings[0]);
                var fractionpart = int.Parse(ratings[1]);

                for (int i = 0; i < StarImages.Count; i++)
                {
                    // For 3.5, stars 0 to 2 fall within the whole part; star 3 gets the half image
                    // because the fraction is nonzero, and star 4 is grey because the fraction was
                    // reset.
                    if (i <= decimalpart - 1)
                    {
                        StarImages[i].Source = GetStarFileName(i);
                    }
                    else
                    {
                        if (fractionpart > 0)
                        {
                            IsContainsHalfValue = true;
                            StarImages[i].Source = GetStarFileName(i);
                            IsContainsHalfValue = false;
                            //Reset fraction to non value
                            fractionpart = 0;
                        }
                        else
                            StarImages[i].Source = GetStarFileName(i);
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        string GetStarFileName(int position)
        {
            try
            {
                // Green when the star's index is at most Rating minus one, so for Rating 3.5
                // indices 0 to 2 qualify; otherwise the half flag chooses between the half and
                // grey images.
                if (position <= Rating - 1)
                {
                    return "stargreen.png";
                }
                else if (IsContainsHalfValue)
                {
                    return "halfstar.png";
                }
                else
                {
                    return "stargrey.png";
                }
            }
            catch (Exception)
            {
                // A null source leaves that Image empty.
                return null;
            }
            
        }
    }
}
