/*
 * Folder entry holding an id, title, icon source and target page. The four-argument constructor
 * fills all of them at once, while the empty constructor leaves them at their defaults.
 */
namespace CSCore
{
    public class MessageFolderItem
    {
        public MessageFolderItem()
        {
        }

        public MessageFolderItem(int theId, string theTitle, string theIconSource,
            string theTargetPage)
        {
            Id = theId;
            Title = theTitle;
            IconSource = theIconSource;
            TargetPage = theTargetPage; 
        }

        public int Id { get; set; }

        public string Title { get; set; }

        public string IconSource { get; set; }

        public string TargetPage { get; set; }



    }
}
