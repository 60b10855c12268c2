/*
 * Hosts the app shell, with a menu page as Master and a detail area. The detail is replaced by a
 * new NavigationPage when a menu item is picked, when a broadcast asks for the About, Diagnostics
 * or main page, or when a processed remote message, task or notification arrives. Menu choices are
 * cached by item Id so Reset can reopen the last chosen page on a later launch. Remote items open
 * in single-page mode, tracked by a flag, and a later success message ends that mode by calling
 * Reset again.
 */
using System;
using System.Linq;

using Xamarin.Forms;

namespace CSCompanion
{
    public class CSMasterDetailPage : MasterDetailPage
    {
        CSMenuPage menuPage;
        /// <summary>
        /// Set when a remote item has been opened as the whole detail. DismissSinglePageView acts
        /// only while it is true, so success messages outside that mode leave the detail alone.
        /// </summary>
        bool _InSinglePageMode;


        public CSMasterDetailPage()
        {
            menuPage = new CSMenuPage();
            Master = menuPage;
        
            // Subscriptions are made before Reset, so the page is already listening when Reset
            // broadcasts a cached remote notification.
            InitializeMessageCenterSubscriptions();
            Reset();

            menuPage.ListView.ItemSelected += OnItemSelected;
        }

        /// <summary>
        /// Opens the chosen item's TargetPage as a fresh detail and caches its Id. If Type.GetType
        /// cannot resolve the name it returns null, and nothing changes.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as VMMenuItem;
            if (item != null)
            {
                var pageType = Type.GetType(item.TargetPage);
                if(pageType != null)
                {

                    NavigationPage page = new NavigationPage((Page)Activator.CreateInstance(pageType));
                    Detail = page;

                    // Clearing the selection lets the same item be picked again. The ItemSelected
                    // event this raises carries a null item, which the cast check above ignores.
                    menuPage.ListView.SelectedItem = null;
                    IsPresented = false;

                    CSCore.ICacheManager cacheManager = DependencyService.Get<CSCore.ICacheManager>();
                    // Save this so the next time the user launches the application it will display this menu item rather than the about menu item
                    cacheManager.Save("MenuHasBeenChoosen", item.Id);
                }
            }
        }

        /// <summary>
        /// Rebuilds the menu, then picks the detail. The cached item is reopened only while its Id
        /// is still among the menu's items; otherwise About is shown with the menu open. For
        /// example, a cached Id of 3 with menu Ids 1 to 5 resolves item 3 through App.MenuManager.
        /// If its type cannot be found, About is used but the menu stays closed.
        /// </summary>
        public void Reset()
        {
            menuPage.Reset();

            CSCore.ICacheManager cacheManager = DependencyService.Get<CSCore.ICacheManager>();
            // The saved page is restored only when this user's menu holds it.
            if(cacheManager.Contains("MenuHasBeenChoosen") && menuPage.ListView.ItemsSource.Cast<VMMenuItem>().Any(item => item.Id == cacheManager.GetInt("MenuHasBeenChoosen")))
            {
                Page thePage = null;

                var menuItemId = cacheManager.GetInt("MenuHasBeenChoosen");
                var menuItem = App.MenuManager.GetMenuItem(menuItemId);
                if (menuItem != null)
                {
                    var pageType = Type.GetType(menuItem.TargetPage);
                    if (pageType != null)
                    {

                        thePage = new NavigationPage((Page)Activator.CreateInstance(pageType));
                    }
                }

                if (thePage == null)
                    thePage = new NavigationPage(new AboutDetailPage());


                Detail = thePage;
                IsPresented = false;
            }
            else
            {
                NavigationPage page = new NavigationPage(new AboutDetailPage());
                Detail = page;
                IsPresented = true;
            }

            // A cached remote notification is broadcast once as RequestRemoteNotificationDetail
            // and then removed, so later calls to Reset do not repeat it.
            if (cacheManager.Contains("RemoteNotificatioonKey"))
            {
                var remoteNotification = CSCore.CSJsonConvert.Deserialize<CSCore.CSRemoteNotification>(cacheManager.GetString("RemoteNotificatioonKey"));
                MessagingCenter.Send(new CSCore.DefaultMessagingCenterSender(), "RequestRemoteNotificationDetail", remoteNotification);
                cacheManager.Remove("RemoteNotificatioonKey");
            }

         }

        /// <summary>
        /// Clears the flag at once and queues Reset on the main thread, which restores the saved
        /// page or About.
        /// </summary>
        void DismissSinglePageView()
        {
            if (_InSinglePageMode)
            {
                _InSinglePageMode = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    Reset();
                });
            }
        }

        /// <summary>
        /// V is built from the entity, then P from that view model and false, which the detail
        /// pages take as launchedByList, so they do not pop themselves as root. The flag is set on
        /// the main thread together with the detail change.
        /// </summary>
        void LaunchSinglePageView<P,V,E>(E entity)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _InSinglePageMode = true;
                var detailView = (V)Activator.CreateInstance(typeof(V), entity);
                NavigationPage page = new NavigationPage((Page)Activator.CreateInstance(typeof(P), detailView, false));
                Detail = page;
                IsPresented = false;
            });
        }

        void InitializeMessageCenterSubscriptions()
        {
            MessagingCenter.Subscribe<CSCore.MessageManager, CSCore.Message>(this, "ProcessedRemoteUserMessage", (sender, message) =>
            {
                LaunchSinglePageView<DetailMessagePage, VMBaseMessage, CSCore.Message>(message);
            });

            MessagingCenter.Subscribe<CSCore.OrganizationTaskManager, CSCore.OrganizationTask>(this, "ProcessedRemoteFacilityTask", (sender, task) =>
            {
                LaunchSinglePageView<DetailTaskPage, VMTaskDetail, CSCore.OrganizationTask>(task);
            });

            MessagingCenter.Subscribe<CSCore.UserNotificationManager, CSCore.UserNotification>(this, "ProcessedRemoteUserNotification", (sender, notification) =>
            {
                LaunchSinglePageView<DetailUserNotificationPage, VMUserNotificationDetail, CSCore.UserNotification>(notification);
            });

            // Each success result below ends single-page mode; outside that mode the flag is false
            // and these have no effect.
            MessagingCenter.Subscribe<CSCore.MessageManager>(this, "SuccessfulMarkAsReadResult", (sender) =>
            {
                DismissSinglePageView();
            });

            MessagingCenter.Subscribe<CSCore.MessageManager>(this, "SuccessfulUpdateMessageResult", (sender) =>
            {
                DismissSinglePageView();
            });

            MessagingCenter.Subscribe<CSCore.OrganizationTaskManager>(this, "SuccessfulCompleteOrgTaskResult", (sender) =>
            {
                DismissSinglePageView();
            });

            MessagingCenter.Subscribe<CSCore.OrganizationTaskManager>(this, "SuccessfulAssignOrgTaskResult", (sender) =>
            {
                DismissSinglePageView();
            });

            MessagingCenter.Subscribe<CSCore.UserNotificationManager>(this, "SuccessfulAcknowledgeUserNotificationResult", (sender) =>
            {
                DismissSinglePageView();
            });

            // These requests replace the detail with a new About or Diagnostics page and close the
            // menu.
            MessagingCenter.Subscribe<CSMenuPage>(this, "ShowAboutPage", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage page = new NavigationPage(new AboutDetailPage());
                    Detail = page;
                    IsPresented = false;
                });
            });

            MessagingCenter.Subscribe<CSMenuPage>(this, "ShowDiagnosticsPage", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage page = new NavigationPage(new DiagnosticsPage());
                    Detail = page;
                    IsPresented = false;
                });
            });

            MessagingCenter.Subscribe<CSCore.DefaultMessagingCenterSender>(this, "ShowMainPage", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage page = new NavigationPage(new AboutDetailPage());
                    Detail = page;
                    IsPresented = false;
                });
            });
        }
    }
}
