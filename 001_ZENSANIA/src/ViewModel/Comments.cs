/*
 * Holds the display data for one comment entry as bindable properties, with no commands or page
 * setup of its own. The base view model's initialisation and model-sync hooks are overridden as
 * empty, so nothing is loaded from or saved to a model here. Values change only when callers set
 * the properties, and each setter hands its backing field by reference to the inherited
 * SetProperty.
 */
using System;
using Xamarin.Forms;

namespace ZENSANIA.ViewModel
{
    public class Comments : BaseViewModel
    {
        // No Command or ContentPage functions
        //Initialise
        public override void InitialiseVM(ContentPage _cp)
        {
        }
        //BindingData Save and Fetch Data
        public override void PopulateFromModel() { }
        /// <summary>
        /// Both sync overrides do nothing, so calling them leaves every property unchanged.
        /// </summary>
        public override void SyncToModel() { }

        private string _UserIcon;
        public string UserIcon
        {
            get { return _UserIcon; }
            set { SetProperty(ref _UserIcon, value); }
        }

        private int _CommentsID;
        public int CommentsID
        {
            get { return _CommentsID; }
            set { SetProperty(ref _CommentsID, value); }
        }
        private string _CommentedName;
        public string CommentedName
        {
            get { return _CommentedName; }
            set { SetProperty(ref _CommentedName, value); }
        }
        /// <summary>
        /// The rating is kept as text, not as a number.
        /// </summary>
        private string _User_AppRating;
        public string User_AppRating
        {
            get { return _User_AppRating; }
            set { SetProperty(ref _User_AppRating, value); }
        }
        /// <summary>
        /// Until it is set, this holds DateTime.MinValue.
        /// </summary>
        private DateTime _CommentedDatetime;
        public DateTime CommentedDatetime
        {
            get { return _CommentedDatetime; }
            set { SetProperty(ref _CommentedDatetime, value); }
        }


        private string _CommentsDescription;
        public string CommentsDescription
        {
            get { return _CommentsDescription; }
            set { SetProperty(ref _CommentsDescription, value); }
        }




        /// <summary>
        /// Until it is set, this is false.
        /// </summary>
        private bool _IsCommentDeleteEnable;
        public bool IsCommentDeleteEnable
        {
            get { return _IsCommentDeleteEnable; }
            set { SetProperty(ref _IsCommentDeleteEnable, value); }
        }


    }
}
