/*
 * Keeps a JSON list of AppData records in Xamarin.Essentials Preferences under a key the caller
 * supplies. GetAppData reads the stored list and picks the entry whose ID matches. GetMyKey
 * returns the raw stored string. AddUpdateAppData does not read storage itself: it takes the
 * serialized list as an argument, replaces or appends the record, and writes the whole list back.
 * AddNewAppData writes a list holding only the given record.
 */
using ZENSANIA.Helpers;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace ZENSANIA.Helpers
{
    public class GetLocalAppData
    {
        public GetLocalAppData()
        {
        }
        public AppData GetAppData(string myKey, int appID)
        {
            string serializedString = Preferences.Get(myKey, "");
            // Preferences.Get returns the "" default when the key is absent, so a missing key
            // yields null.
            if (serializedString != "")
            {
                List<AppData> getLocalData = JsonConvert.DeserializeObject<List<AppData>>(serializedString);
                if (getLocalData != null)
                    return getLocalData.Where(a => a.ID == appID).FirstOrDefault();
            }

            return null;
        }

        public string GetMyKey(string myKey)
        {
            string serializedString = Preferences.Get(myKey, "");
            return serializedString;
        }

        public void AddUpdateAppData(string dataString, AppData appInfo, string myKey)
        {
            List<AppData> getLocalData = JsonConvert.DeserializeObject<List<AppData>>(dataString);
            var isExist = getLocalData.Where(a => a.ID == Convert.ToInt32(appInfo.ID)).FirstOrDefault();
            if (isExist != null)
            {
                // The old entry is removed and appInfo is appended, so an updated record moves to
                // the end of the stored list.
                getLocalData.Remove(isExist);
                isExist.AppVersion = appInfo.AppVersion;
                getLocalData.Add(appInfo);
                Preferences.Remove(myKey);
                Preferences.Set(myKey, JsonConvert.SerializeObject(getLocalData));
            }
            else
            {
                getLocalData.Add(appInfo);
                Preferences.Remove(myKey);
                Preferences.Set(myKey, JsonConvert.SerializeObject(getLocalData));
            }
        }

        public void AddNewAppData(string myKey, AppData appInfo)
        {
            List<AppData> newAppData = new List<AppData>();
            newAppData.Add(appInfo);
            // Set overwrites any list already stored under myKey.
            Preferences.Set(myKey, JsonConvert.SerializeObject(newAppData));
        }
    }
}
