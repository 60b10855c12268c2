/*
 * Read-only display wrapper around one message folder item: title, icon and target page are read
 * straight from the wrapped item on each access.
 */
using CSCore;

namespace CSCompanion
{
    public class VMMessageFolderItem : VMBase
    {
        MessageFolderItem _folderItem;

        /// <summary>
        /// Leaves the wrapped folder unset; the getters below read from it.
        /// </summary>
        public VMMessageFolderItem() { }

        public VMMessageFolderItem(MessageFolderItem aFolderItem)
        {
            _folderItem = aFolderItem;
        }

        public string Title
        {
            get { return _folderItem.Title; }
            private set { SetProperty(_folderItem, value); }
        }

        public string IconSource
        {
            get { return _folderItem.IconSource; }
            private set { SetProperty(_folderItem, value); }
        }

        public string TargetPage
        {
            get { return _folderItem.TargetPage; }
            private set { SetProperty(_folderItem, value); }
        }

    }
}
