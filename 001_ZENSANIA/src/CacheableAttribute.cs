/*
 * Holds cache settings for whatever it is applied to: how long an entry lives, whether it survives
 * and refreshes across sessions or users, which types trigger a refresh, and an optional
 * invalidation delegate. LifeTime is derived whenever LifetimeString is set, so LifetimeString is
 * the single way to set both. TimeSpan cannot be written in attribute usage syntax, which leaves
 * LifetimeString as the form that can be used there. Both constructors start from "1D", persisting
 * and refreshing on a new session, while RefreshOnNewUser stays false.
 */
using System;
using System.Collections.Generic;

using System.Linq;

namespace ZENSANIA
{
    public class CacheableAttribute : Attribute
    {
        #region Private Members
        /// <summary>
        /// Holds the string as stored by the setter: presets exactly as given, other values trimmed
        /// and upper-cased.
        /// </summary>
        private string _lifetimeString;
        #endregion

        #region Public Properties
        public List<Type> DependencyRefreshList { get; set; }
        public TimeSpan LifeTime { get; set; }
        public bool PersistAcrossSessions { get; set; }
        public bool RefreshOnNewSession { get; set; }
        public bool RefreshOnNewUser { get; set; }
        public string LifetimeString
        {
            get => _lifetimeString;
            set
            {
                // Exact, case-sensitive preset matches are checked first and skip normalisation,
                // so "1w" falls through to the general parser.
                if (value == "1W")
                {
                    LifeTime = TimeSpan.FromDays(7);
                }
                else if (value == "1M")
                {
                    LifeTime = TimeSpan.FromDays(30);
                }
                else if (value == "1D")
                {
                    LifeTime = TimeSpan.FromDays(1);
                }
                else if (value == "2D")
                {
                    LifeTime = TimeSpan.FromDays(2);
                }
                else if (value == "3D")
                {
                    LifeTime = TimeSpan.FromDays(3);
                }
                else if (value != null)
                {
                    value = value.Trim().ToUpper();
                    // Collects every digit wherever it appears, so " 10h " becomes "10H" with
                    // digits "10" and gives 10 hours. With no digits, or too many for an int,
                    // TryParse leaves 0 and the lifetime is zero.
                    var numberString = new string(value.ToCharArray().Where(c => Char.IsDigit(c)).ToArray());
                    var numericValue = 0;
                    int.TryParse(numberString, out numericValue);

                    if (value.EndsWith("M"))
                    {
                        // A month counts as 30 days, so "2M" gives 60 days.
                        LifeTime = TimeSpan.FromDays(numericValue * 30);
                    }
                    else if (value.EndsWith("W"))
                    {
                        LifeTime = TimeSpan.FromDays(numericValue * 7);
                    }
                    else if (value.EndsWith("D"))
                    {
                        LifeTime = TimeSpan.FromDays(numericValue);
                    }
                    else if (value.EndsWith("H"))
                    {
                        LifeTime = TimeSpan.FromHours(numericValue);
                    }
                    else
                    {
                        // A value with no known unit suffix is read as days, so "5" gives 5 days.
                        LifeTime = TimeSpan.FromDays(numericValue);
                    }
                }

                _lifetimeString = value;
            }
        }
        public Func<object, bool> CustomInvalidationFunction { get; set; }
        #endregion

        #region Constructors

        public CacheableAttribute()
        {
            LifetimeString = "1D";
            PersistAcrossSessions = true;
            RefreshOnNewSession = true;
        }

        public CacheableAttribute(params Type[] dependencyRefreshList)
        {
            LifetimeString = "1D";
            PersistAcrossSessions = true;
            RefreshOnNewSession = true;
            // ToList throws ArgumentNullException if the array itself is passed as null.
            DependencyRefreshList = dependencyRefreshList.ToList();
        }
        #endregion
    }
}
