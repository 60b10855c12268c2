/*
 * Lists task folders and opens a TasksPage for the one tapped, remembering the choice in the cache
 * under TaskFoldersDisplayed. On its first appearing only, a remembered folder id reopens that
 * folder's TasksPage at once.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TeltaLor.Client.Enumerations;
using CSCore;

namespace CSCompanion
{
    public partial class TaskFoldersPage : ContentPage
    {
        private VMTaskFolders _vmTaskFolders = new VMTaskFolders();
        private bool _appeared;

        public TaskFoldersPage()
        {
            InitializeComponent();
            BindingContext=_vmTaskFolders;

            var cacheManager = DependencyService.Get<ICacheManager>();

            folders.ItemTapped += (sender, e) =>
            {

                var selectedFolder = e.Item as VMTaskFolderItem;

                // TargetPage holds a type name resolved by reflection; a name that cannot be
                // resolved gives null, and the tap does nothing. The type must be a TasksPage with
                // a constructor taking the folder id, or the creation or cast throws.
                Type type = Type.GetType(selectedFolder.TargetPage);
                if (type != null)
                {
                    var targetPage = (TasksPage)Activator.CreateInstance(type, selectedFolder.Id);
                    Navigation.PushAsync(targetPage);
                    cacheManager.Save("TaskFoldersDisplayed", selectedFolder.Id);
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_appeared)
                return;
            _appeared = true;

            var cacheManager = DependencyService.Get<ICacheManager>();
            // A remembered folder is pushed on the first appearing, skipping the folder list.
            if (cacheManager.Contains("TaskFoldersDisplayed"))
            {
                // This is always a plain TasksPage, whatever TargetPage type the folder names.
                var taskFolderPage = new TasksPage(cacheManager.GetInt("TaskFoldersDisplayed"));
                Navigation.PushAsync(taskFolderPage);
            }
        }
    }
}
