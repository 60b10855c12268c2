// Stand-in for the phone that runs the app: it starts the real App as MainActivity does
// (CSCompanion.Droid), keeps pages appearing and disappearing as the Forms renderer would,
// shows alerts, and acts on the screen as a user does. The screen itself is rendered by ScreenText.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CSCore;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CompanionHost
{
    public sealed class Phone
    {
        static readonly object s_subscriber = new object();
        static UiThread s_ui;
        static int s_httpInFlight;
        static DateTime s_lastHttpActivity = DateTime.UtcNow;
        static long s_compiledMethods;
        static DateTime s_lastCompiling = DateTime.UtcNow;

        Page _appeared;
        object _alert;
        ScreenText _screen;

        public static Phone Current { get; private set; }
        public UiThread Ui => s_ui;
        public string DataFolder { get; }
        public CSCompanion.App App { get; private set; }
        public TextWriter Out { get; }

        Phone(string dataFolder, TextWriter output)
        {
            DataFolder = dataFolder;
            Out = output;
        }

        /// <summary>
        /// The data folder is CSCOMPANION_DATA, else a folder in the user's local application data.
        /// </summary>
        public static string DefaultDataFolder()
        {
            var folder = Environment.GetEnvironmentVariable("CSCOMPANION_DATA");
            return string.IsNullOrEmpty(folder)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CSCompanionHost")
                : folder;
        }

        /// <summary>
        /// Turns the phone on: the platform and its services first, then the App, its start, and
        /// the push token the notification service announces.
        /// </summary>
        public static Phone Start(string dataFolder = null, TextWriter output = null)
        {
            dataFolder = dataFolder ?? DefaultDataFolder();
            Directory.CreateDirectory(dataFolder);
            BootPlatform();
            if (Current != null)
                Current.PowerOff();
            // Only the latest alert or action sheet is kept: a second one replaces the first,
            // whose result is then never set, whereas Android shows a dialog for each.
            MessagingCenter.Subscribe<Page, AlertArguments>(s_subscriber, Page.AlertSignalName, (page, args) => Current._alert = args);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(s_subscriber, Page.ActionSheetSignalName, (page, args) => Current._alert = args);

            var phone = new Phone(dataFolder, output ?? Console.Out);
            Current = phone;
            var push = new StandInPushNotification(dataFolder);
            DependencyService.RegisterSingleton<ICacheManager>(new FileCacheManager(dataFolder));
            DependencyService.RegisterSingleton<IDeviceInfo>(new StandInDeviceInfo());
            DependencyService.RegisterSingleton<ICSSound>(new PrintedSound());
            DependencyService.RegisterSingleton<ICSCamera>(new StandInCamera());
            DependencyService.RegisterSingleton<IPushNotificationDroid>(push);

            phone.Ui.Invoke(() =>
            {
                phone.App = new CSCompanion.App();
                phone.App.SendStart();
                MessagingCenter.Send(new PushToken(), "ReceivedPushNotificationToken", push.GetToken());
            });
            phone.Settle();
            return phone;
        }

        static void BootPlatform()
        {
            if (s_ui != null)
                return;
            s_ui = new UiThread { OnError = e => Current?.Out.WriteLine("(the app failed on the UI thread: " + e + ")") };
            Device.PlatformServices = new StandInPlatformServices(s_ui);
            // The idiom is always Phone here, whereas Forms on Android reports Tablet on wide
            // screens.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new StandInSystemResources());
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(OnHttpEvent), name => true);
            }));
        }

        /// <summary>
        /// A phone started again in the same process starts the app afresh, as a new process would:
        /// the running app is put to sleep, every MessagingCenter subscription goes, and the App's
        /// managers, which it keeps in static fields, are made anew.
        /// </summary>
        void PowerOff()
        {
            Settle();
            Ui.Invoke(() =>
            {
                App?.SendSleep();
                var subscriptions = typeof(MessagingCenter).GetField("_subscriptions", BindingFlags.Instance | BindingFlags.NonPublic);
                ((IDictionary)subscriptions.GetValue(MessagingCenter.Instance)).Clear();
                // These fields go back to null, not to their initial values, because their
                // initializers do not run again as they would in a new process; value-type statics
                // keep their old values.
                foreach (var field in typeof(CSCompanion.App).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                    if (!field.IsLiteral && !field.FieldType.IsValueType)
                        field.SetValue(null, null);
            });
        }

        static void OnHttpEvent(KeyValuePair<string, object> e)
        {
            s_lastHttpActivity = DateTime.UtcNow;
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref s_httpInFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref s_httpInFlight);
        }

        /// <summary>
        /// Waits until the app is idle: no UI work queued, no request in flight, no work waiting
        /// for a thread, no code being compiled (work running on a pool thread on a cold start, as
        /// a first JSON conversion), a moment of quiet, and the visible page told it appeared.
        /// </summary>
        public void Settle(int timeoutMilliseconds = 20000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (DateTime.UtcNow < deadline)
            {
                Thread.Sleep(20);
                var compiled = System.Runtime.JitInfo.GetCompiledMethodCount();
                if (compiled != s_compiledMethods)
                {
                    s_compiledMethods = compiled;
                    s_lastCompiling = DateTime.UtcNow;
                }
                var last = Ui.LastActivity > s_lastHttpActivity ? Ui.LastActivity : s_lastHttpActivity;
                last = s_lastCompiling > last ? s_lastCompiling : last;
                if (Ui.Busy || Volatile.Read(ref s_httpInFlight) > 0 || ThreadPool.PendingWorkItemCount > 0
                    || DateTime.UtcNow - last < TimeSpan.FromMilliseconds(200))
                    continue;
                if (!Ui.Invoke(UpdateAppearing))
                    return;
            }
        }

        /// <summary>
        /// Sends Disappearing to the page that left the screen and Appearing to the one now on it,
        /// as the renderer does; true when the visible page changed.
        /// </summary>
        bool UpdateAppearing()
        {
            for (Element page = VisibleLeaf(); page is Page; page = page.Parent)
                ((Page)page).IsPlatformEnabled = true;
            if (App?.MainPage is MasterDetailPage masterDetail && masterDetail.Master != null)
                masterDetail.Master.IsPlatformEnabled = true;

            var visible = VisibleLeaf();
            if (visible == _appeared)
                return false;
            var previous = _appeared;
            _appeared = visible;
            previous?.SendDisappearing();
            visible?.SendAppearing();
            return true;
        }

        /// <summary>
        /// The page the user sees: the top modal, else the main page, down to the current page of
        /// its navigation or the detail of a master/detail page.
        /// </summary>
        public Page VisibleLeaf()
        {
            var main = App?.MainPage;
            if (main == null)
                return null;
            return Leaf(main.Navigation.ModalStack.LastOrDefault() ?? main);
        }

        public Page VisibleRoot()
        {
            var main = App?.MainPage;
            return main == null ? null : main.Navigation.ModalStack.LastOrDefault() ?? main;
        }

        static Page Leaf(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation: return navigation.CurrentPage == null ? navigation : Leaf(navigation.CurrentPage);
                case MasterDetailPage masterDetail: return masterDetail.Detail == null ? masterDetail : Leaf(masterDetail.Detail);
                case TabbedPage tabbed: return tabbed.CurrentPage == null ? tabbed : Leaf(tabbed.CurrentPage);
                default: return page;
            }
        }

        /// <summary>
        /// The screen as text; it also numbers what can be acted on, for the next command.
        /// </summary>
        public string Screen()
        {
            return Ui.Invoke(() =>
            {
                _screen = new ScreenText(this);
                return _screen.Render(_alert);
            });
        }

        /// <summary>
        /// Runs one user command, lets the app settle and returns the screen.
        /// </summary>
        public string Run(string command)
        {
            if (_screen == null)
                Screen();
            var message = Ui.Invoke(() => Act(command.Trim()));
            Settle();
            var screen = Screen();
            return string.IsNullOrEmpty(message) ? screen : message + Environment.NewLine + screen;
        }

        string Act(string command)
        {
            var parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return "";
            var verb = parts[0].ToLowerInvariant();
            var target = parts.Length > 1 ? parts[1] : null;
            var rest = parts.Length > 2 ? parts[2] : "";
            var argument = command.Substring(parts[0].Length).Trim();

            if (_alert != null && verb != "answer" && verb != "back" && verb != "show" && verb != "help")
                return "An alert is open: answer it first (answer <button>).";

            switch (verb)
            {
                case "show": return "";
                case "help": return Help;
                case "answer": return Answer(argument);
                case "back": return Back();
                case "menu": return ShowMenu();
                case "open": return Open(argument);
                case "sleep": App.SendSleep(); return "(the app went to sleep)";
                case "resume": App.SendResume(); return "(the app resumed)";
                case "push": return Push(argument);
                case "type": return _screen.Type(target, parts.Length > 2 ? rest : "");
                case "tap": return _screen.Tap(argument, 1);
                case "doubletap": return _screen.Tap(argument, 2);
                case "toggle": return _screen.Toggle(target);
                case "pick": return _screen.Pick(target, rest);
                case "date": return _screen.SetDate(target, rest);
                case "time": return _screen.SetTime(target, rest);
                case "row": return _screen.ChooseRow(argument);
                case "action": return _screen.RowAction(target, rest);
                default: return "Unknown command: " + verb + ". Type help.";
            }
        }

        public const string Help =
            "Commands: show | type <entry> <text> | tap <button/toolbar/image> | doubletap <image> | toggle <switch> | " +
            "pick <picker> <item> | date <date picker> <yyyy-mm-dd> | time <time picker> <hh:mm> | row <row or text> | " +
            "action <row> <action> | menu | open <menu item> | back | answer <button> | push <json> | sleep | resume | quit. " +
            "Targets are the [ids] shown on screen, or a name, placeholder or text.";

        string Answer(string button)
        {
            switch (_alert)
            {
                case AlertArguments alert:
                    _alert = null;
                    var accept = alert.Accept != null && (string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(button) && alert.Cancel == null);
                    alert.SetResult(accept);
                    return "";
                case ActionSheetArguments sheet:
                    var choice = sheet.Buttons.Concat(new[] { sheet.Cancel, sheet.Destruction })
                        .FirstOrDefault(b => b != null && string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
                    if (choice == null)
                        return "No such choice: " + button;
                    _alert = null;
                    sheet.SetResult(choice);
                    return "";
                default:
                    return "No alert is open.";
            }
        }

        string Back()
        {
            if (_alert != null)
            {
                if (_alert is AlertArguments alert)
                    alert.SetResult(false);
                else
                    ((ActionSheetArguments)_alert).SetResult(null);
                _alert = null;
                return "";
            }

            var main = App.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    main.Navigation.PopModalAsync();
                return "";
            }
            if (main is MasterDetailPage masterDetail && masterDetail.IsPresented)
            {
                masterDetail.IsPresented = false;
                return "";
            }
            return main.SendBackButtonPressed() ? "" : "(nothing to go back to)";
        }

        string ShowMenu()
        {
            if (!(App.MainPage is MasterDetailPage masterDetail))
                return "There is no menu on this page.";
            masterDetail.IsPresented = true;
            return "";
        }

        string Open(string title)
        {
            if (!(App.MainPage is MasterDetailPage masterDetail))
                return "There is no menu on this page.";
            masterDetail.IsPresented = true;
            _screen = new ScreenText(this);
            _screen.Render(_alert);
            var message = _screen.ChooseRow(title);
            return message == "" ? message : _screen.Tap(title, 1);
        }

        string Push(string json)
        {
            var notification = Newtonsoft.Json.JsonConvert.DeserializeObject<CSRemoteNotification>(json);
            // The notification reaches the app as if the user had just tapped it; no notification
            // is shown to the user before that.
            MessagingCenter.Send(new PushToken(), "ReceivedRemoteNotification", notification);
            return "(a push notification was tapped)";
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> _onNext;
            public Observer(Action<T> onNext) { _onNext = onNext; }
            public void OnCompleted() { }
            public void OnError(Exception error) { }
            public void OnNext(T value) => _onNext(value);
        }
    }
}
