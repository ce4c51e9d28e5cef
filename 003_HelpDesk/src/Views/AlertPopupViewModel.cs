namespace HelpDesk.Views
{
    /// <summary>What an AlertPopup shows: a heading, an optional image and up to two texts.</summary>
    public class AlertPopupViewModel : ObservableObject
    {
        public AlertPopupViewModel(string heading, string imageName, string content1, string content2)
        {
            Heading = heading;
            ImageName = imageName;
            Content1 = content1;
            Content2 = content2;
        }

        public string Heading { get; }
        public string ImageName { get; }
        public string Content1 { get; }
        public string Content2 { get; }
        public bool IsImageVisible => !string.IsNullOrEmpty(ImageName);
        public bool IsContent2Visible => !string.IsNullOrEmpty(Content2);
    }
}
