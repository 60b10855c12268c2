/*
 * Builds the task folder list once, at construction. Each folder App.TaskManager holds is wrapped
 * in a VMTaskFolderItem, which passes the folder's id, title, icon and target page through
 * unchanged.
 */
using CSCore;
using System.Collections.ObjectModel;

namespace CSCompanion
{
    /// <summary>
    /// The facility task folder list, filled once at construction from App.TaskManager.
    /// </summary>
    public class VMTaskFolders : VMBase
    {
        /// <summary>
        /// Filled only in the constructor, so folders that App.TaskManager gains later appear only
        /// in a newly made VMTaskFolders.
        /// </summary>
        ObservableCollection<VMTaskFolderItem> _folders = new ObservableCollection<VMTaskFolderItem>();

        public VMTaskFolders()
        {
            foreach (var item in App.TaskManager.Folders)
            {
                _folders.Add(new VMTaskFolderItem(item));
            }
        }

        public ObservableCollection<VMTaskFolderItem> Folders
        {
            get { return _folders; }
        }
    }

    /// <summary>
    /// One task folder row.
    /// </summary>
    public class VMTaskFolderItem : VMBase
    {
        TaskFolderItem _folderItem;

        /// <summary>
        /// Keeps the folder item itself, and each property reads it live.
        /// </summary>
        public VMTaskFolderItem(TaskFolderItem aFolderItem)
        {
            _folderItem = aFolderItem;
        }

        public int Id
        {
            get { return _folderItem.Id; }
        }

        public string Title
        {
            get { return _folderItem.Title; }
        }

        public string IconSource
        {
            get { return _folderItem.IconSource; }
        }

        public string TargetPage
        {
            get { return _folderItem.TargetPage; }
        }
    }
}
