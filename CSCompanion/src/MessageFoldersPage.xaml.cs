/*
 * Shows the message folder list; tapping a folder builds and pushes the page type named by that
 * item, passing the item's title. Only on its first appearance does the page check a cached flag.
 * If the flag is already set, it pushes the unread messages page straight away. Otherwise it sets
 * the flag.
 */
using System;

using Xamarin.Forms;
using CSCore;

namespace CSCompanion
{
	public partial class MessageFoldersPage : ContentPage
	{
        VMMessageFolders _vmMessageFolders;
        bool _appeared;

        public MessageFoldersPage()
        {
            _vmMessageFolders = new VMMessageFolders();
            InitializeComponent();

            BindingContext = _vmMessageFolders;

            folders.ItemTapped += (sender, e) => 
            {
                VMMessageFolderItem item = e.Item as VMMessageFolderItem;
                // Type.GetType resolves the name and returns null if no such type is found, and
                // then the tap does nothing.
                Type nextPage = Type.GetType(item.TargetPage);
                if (nextPage != null)
                {
                    // The target type must have a public constructor that takes one string;
                    // otherwise Activator throws.
                    Page page = (Page)Activator.CreateInstance(nextPage, new object[] { item.Title });
                    Navigation.PushAsync(page);
                }
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag stops the cache check from running again each time the user comes back from
            // a pushed page.
            if (_appeared)
                return;
            _appeared = true;

            var cacheManager = DependencyService.Get<ICacheManager>();
            // Only the first page shows the folder list; later ones go straight to unread
            // messages, since the cached flag is never cleared here.
            if (cacheManager.Contains("MessageFoldersDisplayed"))
            {
                Navigation.PushAsync(new UnreadMessagesPage("Unread"));
            }
            else
            {
                cacheManager.Save("MessageFoldersDisplayed", true);
            }
        }
	}
}
