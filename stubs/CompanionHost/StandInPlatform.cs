// Stand-in for the Android platform under Xamarin.Forms (what Forms.Init sets up on a phone): one UI
// thread that runs BeginInvokeOnMainThread work in order, timers, and the few platform answers Forms
// asks for. No native views exist; the screen is rendered as text by ScreenText.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CompanionHost
{
    /// <summary>
    /// The single UI thread. Work posted to it runs in order; Busy tells whether work is queued or
    /// running.
    /// </summary>
    public sealed class UiThread
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        int _pending;

        public UiThread()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;
        public bool Busy => Volatile.Read(ref _pending) > 0;
        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;
        public Action<Exception> OnError { get; set; }

        public void Post(Action action)
        {
            Interlocked.Increment(ref _pending);
            LastActivity = DateTime.UtcNow;
            _queue.Add(action);
        }

        /// <summary>
        /// Runs the function on the UI thread and waits for its result.
        /// </summary>
        public T Invoke<T>(Func<T> function)
        {
            if (IsCurrent)
                return function();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { OnError?.Invoke(e); }
                finally
                {
                    LastActivity = DateTime.UtcNow;
                    Interlocked.Decrement(ref _pending);
                }
            }
        }

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            readonly UiThread _ui;
            public UiSynchronizationContext(UiThread ui) { _ui = ui; }
            public override void Post(SendOrPostCallback d, object state) => _ui.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => _ui.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    /// <summary>
    /// What Forms asks of the platform, answered as an Android phone with no native views.
    /// </summary>
    public sealed class StandInPlatformServices : IPlatformServices
    {
        readonly UiThread _ui;

        public StandInPlatformServices(UiThread ui)
        {
            _ui = ui;
        }

        public bool IsInvokeRequired => !_ui.IsCurrent;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(action);
        public Ticker CreateTicker() => new StandInTicker(_ui);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Large ? 22 : size == NamedSize.Small ? 12 : 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => Console.WriteLine("(the phone opens " + uri + ")");
        public void QuitApplication() { }
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }
    }

    /// <summary>
    /// Animation ticks, sent on the UI thread.
    /// </summary>
    sealed class StandInTicker : Ticker
    {
        readonly UiThread _ui;
        Timer _timer;

        public StandInTicker(UiThread ui)
        {
            _ui = ui;
        }

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => _ui.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// The theme resources a platform hands Forms; a phone without styles has none.
    /// </summary>
    public sealed class StandInSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
