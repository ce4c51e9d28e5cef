/*
 * Attribute holding cache settings: a lifetime, flags for persisting across sessions and
 * refreshing on a new session or user, a list of dependency types, and a custom invalidation
 * delegate. LifeTime can be set directly, or through LifetimeString, whose setter turns a short
 * code such as "2W" or "12H" into a TimeSpan and writes it to LifeTime. Both constructors set a
 * one-day lifetime and turn on persistence and refresh on new session. The params constructor also
 * stores the given types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PinAuthentication
{
    public class CacheableAttribute : Attribute
    {
        public List<Type> DependencyRefreshList { get; set; }

        public TimeSpan LifeTime { get; set; }

        public bool PersistAcrossSessions { get; set; }
        public bool RefreshOnNewSession { get; set; }
        public bool RefreshOnNewUser { get; set; }

        string _lifetimeString;
        public string LifetimeString
        {
            get { return _lifetimeString; }
            set
            {
                // The common codes are matched exactly first and stored as given. Any other
                // non-null text goes on to the general parser below.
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
                    // Trimmed and upper-cased, so "6m " ends with M and gives 180 days. This
                    // normalised form is what _lifetimeString keeps. Digits are gathered from
                    // anywhere in the string. If there are none, or the number is too big for an
                    // int, TryParse leaves 0 and the lifetime becomes zero.
                    value = value.Trim().ToUpper();
                    string numbersOnly = new string(value.ToCharArray().Where(c => Char.IsDigit(c)).ToArray());
                    int parsedNumber;
                    Int32.TryParse(numbersOnly, out parsedNumber);
                    if (value.EndsWith("M"))
                    {
                        // M means months of 30 days here, not minutes. H is the only suffix below
                        // a day, e.g. "10H" gives ten hours.
                        LifeTime = TimeSpan.FromDays(parsedNumber * 30);
                    }
                    else if (value.EndsWith("W"))
                    {
                        LifeTime = TimeSpan.FromDays(parsedNumber * 7);
                    }
                    else if (value.EndsWith("D"))
                    {
                        LifeTime = TimeSpan.FromDays(parsedNumber);
                    }
                    else if (value.EndsWith("H"))
                    {
                        LifeTime = TimeSpan.FromHours(parsedNumber);
                    }
                    else // default to Days if number only
                    {
                        // Any other last character lands here, an unknown letter as well, so "5X"
                        // is read as 5 days.
                        LifeTime = TimeSpan.FromDays(parsedNumber);
                    }
                }
                // On null no branch runs, so LifeTime keeps its old value and only the stored
                // string becomes null.
                _lifetimeString = value;
            }
        }

        public Func<object, bool> CustomInvalidationFunction { get; set; }

        public CacheableAttribute()
        {
            // Setting the string rather than LifeTime keeps the two in step. "1D" hits the exact
            // match and LifeTime becomes one day.
            LifetimeString = "1D";
            PersistAcrossSessions = true;
            RefreshOnNewSession = true;
        }

        public CacheableAttribute(params Type[] dependencyRefreshList)
        {
            LifetimeString = "1D";
            PersistAcrossSessions = true;
            RefreshOnNewSession = true;
            // A call with no arguments picks the parameterless constructor, so
            // DependencyRefreshList stays null in that case.
            DependencyRefreshList = dependencyRefreshList.ToList();
        }
    }
}
