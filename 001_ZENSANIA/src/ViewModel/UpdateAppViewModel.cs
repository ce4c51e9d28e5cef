using System.Collections.ObjectModel;
using ZENSANIA.Views;

namespace ZENSANIA.ViewModel
{
    /// <summary>
    /// View model of the UpdateApp page, which shows the same review list as ReadAllCommentsPage.
    /// </summary>
    public class UpdateAppViewModel : ReadAllCommentsViewModel
    {
        public UpdateAppViewModel(ObservableCollection<Comments> commentsLists, UpdateApp page) : base(commentsLists, page)
        {
        }
    }
}
