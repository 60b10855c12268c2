/*
 * Sets up the app's shared managers and chooses which root page is shown. The constructor
 * registers its message-center handlers first, then clears outdated cached login data, then
 * creates each manager whose static field is still null, and finally shows either a startup page
 * or the login page. After that, messages from SecurityManager, LoginPage, ChangePasswordPage and
 * ExceptionHandler drive page changes. Each handler moves to the main thread and calls a Show
 * method, which replaces MainPage only when the current page is of a different type. The lifecycle
 * overrides keep AppInForeground current and pass sleep and resume on to managers.
 */
using System;
using CSCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]


namespace CSCompanion
{
    public partial class App : Application
    {
        /// <summary>
        /// The managers are static, so they outlive a single App instance. The null checks in the
        /// constructor mean a second construction reuses the existing instances instead of
        /// replacing them.
        /// </summary>
        private static LogEventManager _logEventManager;
        private static SecurityManager _securityManager;
        private static MessageManager _messageManager;
        private static UserNotificationManager _notificationManager;
        private static ExceptionHandler _exceptionHandler;
        private static CSMenuManager _menuManager;
        private static OrganizationTaskManager _taskManager;
        private static PushNotificationManager _pushNotificationManager;
        private static CSMasterDetailPage _masterDetailPage;
        private static ResidentManager _residentManager;
        private static ClockService _clockService;
        private static ItemsCountManager _itemsCountManager;
        private static CartManager _cartManager;
        private static FacilityUserManager _userManager;
        private static PatientTaskManager _patientTaskManager;
        private static ChartNotesManager _chartNotesManager;
        private static IncidentManager _incidentManager;
        private static DocumentManager _documentManager;
        private static ContactsManager _contactsManager;
        private static DiagnosticsManager _diagnosticsManager;

        /// <summary>
        /// This is set to true in OnStart and OnResume and to false in OnSleep. Other code can read
        /// it to tell whether the app is visible.
        /// </summary>
        public static bool AppInForeground { get; set; }


        
        public static CSMenuManager MenuManager { get { return _menuManager; } }
        public static SecurityManager SecurityManager { get { return _securityManager; } }
       

        public static MessageManager MessageManager
        {
            get { return _messageManager; }
        }

        public static UserNotificationManager UserNotificationManager { get { return _notificationManager; } }
        public static OrganizationTaskManager TaskManager { get { return _taskManager; } }
        public static LogEventManager LogEventManager { get { return _logEventManager; } }
        public static ResidentManager ResidentManager { get { return _residentManager; } }
        public static ClockService clockService
        {
            get { return _clockService; }
        }

        public static CartManager CartManager
        {
            get { return _cartManager; }
        }

        public static ContactsManager ContactsManager
        {
            get { return _contactsManager; }
        }

        public static FacilityUserManager UserManager
        {
            get { return _userManager; }
        }

        public static ChartNotesManager ChartNotesManager
        {
            get { return _chartNotesManager; }
        }

        public App()
        {
            InitializeComponent();
            // Subscriptions are registered before any manager exists and before
            // CheckForActiveLogin is sent. This way, any subscribed message sent during or after
            // that work already has a handler.
            InitializeMessageCenterSubscriptions();

            if (_exceptionHandler == null)
            { _exceptionHandler = new ExceptionHandler(); }
          
            // This runs before any manager is constructed, so stale cache entries are already
            // removed by then.
            checkToSeeIfCachedUserInfoIsOld();

            if (_clockService == null)
            { _clockService = new ClockService(); }
            if (_securityManager == null)
            { _securityManager = new SecurityManager(); }
            if (_logEventManager == null)
            { _logEventManager = new LogEventManager(); }
            if (_menuManager == null)
            { _menuManager = new CSMenuManager(); }
            if (_contactsManager == null)
            { _contactsManager = new ContactsManager(); }
            if (_messageManager == null)
            {_messageManager = new MessageManager();}       
            if (_notificationManager == null)
            { _notificationManager = new UserNotificationManager(); }
            if (_taskManager == null)
            { _taskManager = new OrganizationTaskManager(); }
            if (_pushNotificationManager == null)
            { _pushNotificationManager = new PushNotificationManager(); }
            if (_residentManager == null)
            { _residentManager = new ResidentManager(); }
            if (_itemsCountManager == null)
            { _itemsCountManager = new ItemsCountManager(); }
            if (_cartManager == null)
            { _cartManager = new CartManager(); }
            if (_userManager == null)
            { _userManager = new FacilityUserManager(); }
            if (_patientTaskManager == null)
            { _patientTaskManager = new PatientTaskManager(); }
            if (_chartNotesManager == null)
            { _chartNotesManager = new ChartNotesManager(); }
            if (_incidentManager == null)
            { _incidentManager = new IncidentManager();}
            if (_documentManager == null)
            { _documentManager = new DocumentManager();}
            if (_diagnosticsManager == null)
            { _diagnosticsManager = new DiagnosticsManager(); }
            
            // A logged-in user first sees InitializationPage. The page is only replaced once a
            // LoginIsActive, LoginIsNotActive or similar message arrives.
            if (SecurityManager.UserLoggedIn)
            {
               
                MainPage = new InitializationPage();
                MessagingCenter.Send(new DefaultMessagingCenterSender(),"CheckForActiveLogin");
               
            }
            else
            {
              
                ShowLoginPage();
            }
        }

        protected override void OnStart()
        {
            generateUUIDForPushNotification();
            AppInForeground = true;
        }

        protected override void OnSleep()
        {
            
            // _messageManager is only null if the constructor has not run. This relies on OnSleep
            // never firing before App is constructed.
            _messageManager.OnSleep();
            MessagingCenter.Send(new DefaultMessagingCenterSender(), "ClearAttachments");
            AppInForeground = false;
        }

        protected override void OnResume()
        {
            AppInForeground = true;
            _securityManager.OnResume();
            // The exact type comparison matches only LoginPage itself and not any subclass of it.
            if(MainPage.GetType() == typeof(LoginPage))
            {
               ((LoginPage)MainPage).OnInitialAndResume();
            }

        }

        private void ShowLoginPage()
        {
           
            // Comparing the page type keeps a repeated message from rebuilding a page the user is
            // already on, and from losing its state.
            if (MainPage == null || MainPage.GetType() != typeof (LoginPage))
            {
                MainPage = new LoginPage();
            }
        }

        private void ShowMasterDetailPage()
            
        {
          
            if (MainPage == null || MainPage.GetType() != typeof(CSMasterDetailPage))
            {
                
                // The new instance is also kept in _masterDetailPage, apart from MainPage.
                _masterDetailPage = new CSMasterDetailPage();
                
                MainPage = _masterDetailPage;
                // These three requests go out only when the master-detail page is newly created,
                // not when a duplicate LoginIsActive arrives.
                MessagingCenter.Send(new MenuCountSender(), "GetItemCounts");
                MessagingCenter.Send(new DefaultMessagingCenterSender() {AdditionalInfo = "NoResponseRequired"}, "RequestCarts");
                MessagingCenter.Send(new DefaultMessagingCenterSender(), "RequestContactLookupTypes");
                
            }
            
        }

        private void ShowChangePasswordPage()
        {
          
            if (MainPage == null || MainPage.GetType() != typeof(ChangePasswordPage))
            {
                MainPage = new ChangePasswordPage();
            }

        }

        private void InitializeMessageCenterSubscriptions()
        {
            MessagingCenter.Subscribe<ExceptionHandler>(this, "ResetToLoginAfterError", (sender) =>
            {
                // MessagingCenter can invoke handlers on any thread, so every page change is
                // marshalled to the main thread before MainPage is touched.
                Device.BeginInvokeOnMainThread(() => { ShowLoginPage(); });
            });

            MessagingCenter.Subscribe<SecurityManager>(this, "LoginIsActive",
               (sender) =>
               {
                   Device.BeginInvokeOnMainThread(() => { ShowMasterDetailPage(); });

               });


            MessagingCenter.Subscribe<SecurityManager>(this,"LoginIsNotActive",
               (sender) =>
               {
                   Device.BeginInvokeOnMainThread(() => { ShowLoginPage(); });
               });


            MessagingCenter.Subscribe<SecurityManager>(this, "LogoutSucsessful",
               (sender) =>
               {
                   Device.BeginInvokeOnMainThread(() => { ShowLoginPage(); });
               });

            // The Exception argument is ignored: a failed logout still returns the user to the
            // login page.
            MessagingCenter.Subscribe<SecurityManager, Exception>(this, "LogoutUnsucsessful",
              (sender, ex) =>
              {
                  Device.BeginInvokeOnMainThread(() => { ShowLoginPage(); });
              });

            MessagingCenter.Subscribe<SecurityManager>(this, "RequirePasswordChange",
              (sender) =>
              {
                  Device.BeginInvokeOnMainThread(() => { ShowChangePasswordPage(); });
              });


            MessagingCenter.Subscribe<LoginPage>(this, "LoginSucsessful",
                (sender) =>
                {
                    // A successful login with no CurrentFacility keeps the current page and shows
                    // an alert on it instead.
                    if (SecurityManager.UserInfo.CurrentFacility != null)
                    {
                       
                        Device.BeginInvokeOnMainThread(() => { ShowMasterDetailPage(); });
                        
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(()=> Application.Current.MainPage.DisplayAlert(AlertResources.Login_Title, AlertResources.Not_Facility_Member, AlertResources.Label_Ok));
                        // This is sent right away on the calling thread, so it can arrive before
                        // the queued alert is actually displayed.
                        MessagingCenter.Send(this,"ResetUsernameAndPassword");
                    }
                  
                });


            MessagingCenter.Subscribe<ChangePasswordPage>(this, "ResetToLoginAfterError", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() => { ShowLoginPage(); });
            });


            // ChangePasswordPage reports success under the same message name as LoginPage. The
            // subscriptions are kept apart by sender type, and this one skips the facility check.
            MessagingCenter.Subscribe<ChangePasswordPage>(this, "LoginSucsessful",
               (sender) =>
               {
                   Device.BeginInvokeOnMainThread(() => { ShowMasterDetailPage(); });

               });


            MessagingCenter.Subscribe<ExceptionHandler, CSException>(this,"DisplayException", (sender, arg) =>
            {
               // The alert is pushed modally on whatever page is MainPage at the time the main
               // thread runs this.
               Device.BeginInvokeOnMainThread(()=> MainPage.Navigation.PushModalAsync(new CSExceptionAlert(arg)));

            });
        }


        private void generateUUIDForPushNotification()
        {
            var cacheMan = DependencyService.Get<ICacheManager>();
            // The GUID is written only when the key is absent. Later starts keep the first value
            // for as long as the cache holds it.
            if (!cacheMan.Contains("UUIDAppKey"))
            {
                
                var uuid = Guid.NewGuid();
                cacheMan.Save("UUIDAppKey", uuid.ToString());
               
            }
           
        }

        private void checkToSeeIfCachedUserInfoIsOld()
        {
            try
            {
                var cacheMan = DependencyService.Get<ICacheManager>();
                if (cacheMan.Contains("UserInfo"))
                {
                    // Any cached UserInfo string that contains the substring UserTimeZone anywhere
                    // is treated as outdated. Both it and the .ASPXAUTH entry are then removed
                    // together.
                    if (cacheMan.GetString("UserInfo").Contains("UserTimeZone"))
                    {
                        cacheMan.Remove("UserInfo");
                        cacheMan.Remove(".ASPXAUTH");
                    }
                }


            }
            catch (Exception ex)
            {
                // Failures are reported with App as the sender rather than thrown, so the
                // constructor still goes on to create the managers.
                MessagingCenter.Send(this, "InternalException", ex);
           
            }
        }
    }
}
