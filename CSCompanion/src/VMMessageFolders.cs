/*
 * Lists the message folders for display, building one wrapper per folder from App.MessageManager
 * once at construction, in the manager's order. Later changes to the manager's folders are not
 * picked up unless a new instance is made.
 */
using CSCore;
using System.Collections.ObjectModel;

namespace CSCompanion
{
    public class VMMessageFolders : VMBase
    {
        ObservableCollection<VMMessageFolderItem> _folders = new ObservableCollection<VMMessageFolderItem>();

        public VMMessageFolders()
        {
            LoadMenu();
        }

        public ObservableCollection<VMMessageFolderItem> Folders
        {
            get { return _folders; }
            private set { SetProperty(ref _folders, value); }
        }

        #region Private Helpers

        void LoadMenu()
        {
            foreach (var item in App.MessageManager.Folders)
            {
                _folders.Add(new VMMessageFolderItem(item));
            }
        }

        #endregion Private Helpers
    }
}
