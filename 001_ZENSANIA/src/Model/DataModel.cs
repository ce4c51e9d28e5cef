/*
 * Holds app-wide state, such as the user details, token, landing-page apps, detail data and view
 * models, in static fields that every part of the app reads and writes directly. GetDataModel
 * lazily creates one DataModel instance and returns that same instance on each later call. The
 * private constructor stops other code from creating further instances.
 */
using ZENSANIA.Model.ServiceModel;
using ZENSANIA.ViewModel;
using ZENSANIA.Models.ServiceModel;
using System;
using System.Collections.Generic;
using ZENSANIA.Helpers;

namespace ZENSANIA.Model
{
    public class DataModel
    {
        public static DataModel DM = null;
        public static UserDetails userdetails = null;
        public static String Token;
        public static List<Apps> AppLandingPageLists = new List<Models.ServiceModel.Apps>();
        public static AppDetailpage AppLandingdetailPageData = null;
        public static RatingPageViewModel ratingPageViewModel = null;
        public static AppLandingDetailPageViewModel appLandingDetailPageViewModel = null;
        public static AppRatingDetail AppRatingDetail = null;
        public static bool IsRegisterDeviceTokenAPICall;
        private DataModel() { }
        public static DataModel GetDataModel()
        {
            if (DM == null)
            {
                DM = new DataModel();
            }
            return DM;
        }
    }
}
