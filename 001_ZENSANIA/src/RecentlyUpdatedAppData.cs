using System;

using Xamarin.Forms;
using Newtonsoft.Json;
namespace ZENSANIA
{
    /// <summary>
    /// Plain data holder for one recently updated app; no property is validated, so any value may
    /// be null or default.
    /// </summary>
    public class RecentlyUpdatedAppData
    {   
        public int ID
        {
            get;
            set;
        }

        public string AppLogo { get; set; }
        public string DateTimeTitle { get; set; }
        public string AppTitle { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string PackageName { get; set; }
    }
    public class Photo
    {
        public string id { get; set; }

        /// <summary>
        /// AppLogo is a single value, so the app's own converter is set on the property itself.
        /// </summary>
        [JsonConverter(typeof(Converter.ImageSourceConverter))]
        public Xamarin.Forms.ImageSource AppLogo { get; set; }
    }
}
