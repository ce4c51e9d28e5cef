/*
 * Keeps a list of RecentlyUpdatedAppData as one JSON string in Xamarin.Essentials Preferences
 * under updatedKey. Every method reads and deserializes the whole list. The writing methods change
 * it in memory and then store it back serialized, matching entries by their ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace ZENSANIA.Helpers
{
   public class LocalRecentlyUpdated
    {
        public static string updatedKey = "updatedKey";
        /// <summary>
        /// Returns the first stored entry whose ID equals appID. It returns null when nothing is
        /// stored, when the JSON holds null, or when no entry matches.
        /// </summary>
        public static RecentlyUpdatedAppData GetRecentlyUpdatedItem(int appID)
        {
            var updatedApps = Preferences.Get(updatedKey, "");
            if (updatedApps != "")
            {
                List<RecentlyUpdatedAppData> apps = JsonConvert.DeserializeObject<List<RecentlyUpdatedAppData>>(updatedApps);
                if(apps!=null)
                return apps.Where(a => a.ID == appID).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Returns the raw stored JSON, or an empty string when nothing has been stored.
        /// </summary>
        public static string GetUpdatedItems()
        {
            var updatedApps = Preferences.Get(updatedKey, "");           
            return updatedApps;
        }

        /// <summary>
        /// Deserializes without the empty-string check that GetRecentlyUpdatedItem makes, and
        /// returns whatever Json.NET gives for the stored text.
        /// </summary>
        public static List<RecentlyUpdatedAppData> GetAllRecentItems()
        {
            var updatedApps = Preferences.Get(updatedKey, "");
            var apps = JsonConvert.DeserializeObject<List<RecentlyUpdatedAppData>>(updatedApps);
            return apps;
        }
        /// <summary>
        /// Update by ID: the first matching entry is removed and appInfo is appended, so entries
        /// end up ordered by when each was last added. For example, stored IDs [1,2,3] become
        /// [1,3,2] after adding 2. With no stored list, a new one-item list is written.
        /// </summary>
        public static void AddRecentlyUpdatedItem(RecentlyUpdatedAppData appInfo)
        {
            var updatedApps = Preferences.Get(updatedKey, "");
            List<RecentlyUpdatedAppData> apps = JsonConvert.DeserializeObject<List<RecentlyUpdatedAppData>>(updatedApps);
            if (apps != null)
            {
                var appDetail = apps.Where(a => a.ID == Convert.ToInt32(appInfo.ID)).FirstOrDefault();
                if (appDetail != null)
                {
                    apps.Remove(appDetail);                    
                    apps.Add(appInfo);
                    Preferences.Remove(updatedKey);
                    Preferences.Set(updatedKey, JsonConvert.SerializeObject(apps));

                }
                else
                {
                        apps.Add(appInfo);
                        Preferences.Remove(updatedKey);
                        Preferences.Set(updatedKey, JsonConvert.SerializeObject(apps));
                }
            }
            else
            {
                apps = new List<RecentlyUpdatedAppData>();
                apps.Add(appInfo);
                Preferences.Remove(updatedKey);
                Preferences.Set(updatedKey, JsonConvert.SerializeObject(apps));
            }
        }

        /// <summary>
        /// Removes the first stored entry matching each ID in OldApps and writes the list back. A
        /// null or empty OldApps, or no stored list, leaves Preferences untouched.
        /// </summary>
        public static void DeleteItems(List<RecentlyUpdatedAppData> OldApps)
        {
            var updatedApps = Preferences.Get(updatedKey, "");
            List<RecentlyUpdatedAppData> apps = JsonConvert.DeserializeObject<List<RecentlyUpdatedAppData>>(updatedApps);
            if (OldApps != null)
            {
                if (OldApps.Count != 0 && apps != null)
                {
                    foreach (var item in OldApps)
                    {
                            var appDetail = apps.Where(a => a.ID == Convert.ToInt32(item.ID)).FirstOrDefault();
                            if (appDetail != null)
                            {
                                apps.Remove(appDetail);
                            }
                    }
                    Preferences.Set(updatedKey, JsonConvert.SerializeObject(apps));
                }
            }
        }
    }
}
