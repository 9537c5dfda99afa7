// Stand-in for the phone platform: starts the app from MauiProgram.CreateMauiApp() with no screen, gives the window and
// each page a handler, answers alerts, prompts and action sheets, and sets the defaults a platform would set.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace AgriIotMaui.Host
{
    public class DialogRequest
    {
        public string Kind { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string Accept { get; set; }
        public string Cancel { get; set; }
        public string[] Buttons { get; set; }
        public override string ToString() => $"[{Kind}] {Title}: {Message}" + (Buttons?.Length > 0 ? " {" + string.Join(" | ", Buttons) + "}" : "");
    }

    public class HeadlessHost
    {
        public static HeadlessHost Current { get; private set; }
        public Application App { get; private set; }
        public Window Window { get; private set; }
        public readonly List<DialogRequest> Dialogs = new();

        /// <summary>Answers a dialog: an alert's accept/cancel text, a prompt's text (null = cancel), an action sheet's button.</summary>
        public Func<DialogRequest, string> Answer { get; set; }

        public event Action<DialogRequest> DialogShown;

        IMauiContext _context;

        public static HeadlessHost Start(Func<DialogRequest, string> answer = null)
        {
            if (Current != null) return Current;
            var host = new HeadlessHost { Answer = answer ?? ConsoleAnswer };
            DispatcherProvider.SetCurrent(new HostDispatcherProvider());
            SetDefault(typeof(Microsoft.Maui.Storage.Preferences), new MemoryPreferences());
            SetDefault(typeof(Microsoft.Maui.Storage.SecureStorage), new MemorySecureStorage());
            // The camera: permission granted; the code it reads is asked like a prompt (a person types it, tests queue it).
            AgriIotMaui.App.RequestCameraAsync = () => Task.FromResult(Microsoft.Maui.ApplicationModel.PermissionStatus.Granted);
            AgriIotMaui.App.ScanCodeAsync = () => Task.Run(() => host.Ask(new DialogRequest { Kind = "scan", Title = "扫一扫", Message = "设备二维码内容" }));
            var mauiApp = MauiProgram.CreateMauiApp();
            host.App = (Application)mauiApp.Services.GetRequiredService<IApplication>();
            // A dialog is answered later, as a platform's is: an answer given inside the call that showed it (say a
            // switch's Toggled) would nest the app's reply in that call.
            var services = new ServiceCollection();
            // Alerts, prompts and action sheets never reach a platform dialog. Each is answered by
            // Answer on a thread-pool task. An alert yields true only when that answer equals
            // Accept, or equals Cancel when there is no Accept.
            services.AddKeyedSingleton<Func<Page, AlertArguments, Task<bool>>>("Microsoft.Maui.Controls.DisplayAlert",
                (sp, k) => (p, a) => Task.Run(() => host.Ask(new DialogRequest { Kind = "alert", Title = a.Title, Message = a.Message, Accept = a.Accept, Cancel = a.Cancel }) == (a.Accept ?? a.Cancel)));
            services.AddKeyedSingleton<Func<Page, PromptArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayPrompt",
                (sp, k) => (p, a) => Task.Run(() => host.Ask(new DialogRequest { Kind = "prompt", Title = a.Title, Message = a.Message, Accept = a.Accept, Cancel = a.Cancel })));
            services.AddKeyedSingleton<Func<Page, ActionSheetArguments, Task<string>>>("Microsoft.Maui.Controls.DisplayActionSheet",
                (sp, k) => (p, a) => Task.Run(() => host.Ask(new DialogRequest { Kind = "sheet", Title = a.Title, Cancel = a.Cancel, Accept = a.Destruction, Buttons = a.Buttons?.ToArray() })));
            host._context = new MauiContext(new ServiceProviderWithFallback(services.BuildServiceProvider(), mauiApp.Services));
            host.Window = (Window)((IApplication)host.App).CreateWindow(null);
            host.Give(host.Window);
            host.Window.DescendantAdded += (s, e) => host.Give(e.Element);
            foreach (var d in host.Window.GetVisualTreeDescendants().OfType<Element>()) host.Give(d);
            var alerts = typeof(Window).GetProperty("AlertManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host.Window);
            alerts.GetType().GetMethod("Subscribe").Invoke(alerts, null);
            Current = host;
            return host;
        }

        static void SetDefault(Type type, object implementation)
            => type.GetMethod("SetDefault", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { implementation });

        string Ask(DialogRequest request)
        {
            // Answered before it is listed: a script that waits for this dialog, then queues the next answer, never
            // has that answer taken by this one.
            var answer = Answer(request);
            lock (Dialogs) Dialogs.Add(request);
            DialogShown?.Invoke(request);
            return answer;
        }

        void Give(Element element)
        {
            if (element.Handler != null || !(element is Page || element is Window)) return;
            IElementHandler handler = element is Window ? new HeadlessElementHandler() : new HeadlessViewHandler();
            handler.SetMauiContext(_context);
            element.Handler = handler;
        }

        /// <summary>The page the user sees: the top modal page, else the shell's current page.</summary>
        public Page CurrentPage
        {
            get
            {
                var modal = Window.Navigation.ModalStack.LastOrDefault() ?? (Window.Page as Shell)?.CurrentPage?.Navigation.ModalStack.LastOrDefault();
                return modal ?? (Window.Page as Shell)?.CurrentPage ?? Window.Page;
            }
        }

        static readonly System.Collections.Concurrent.ConcurrentQueue<TaskCompletionSource<string>> OpenDialogs = new();

        /// <summary>At the console: an open dialog waits for a typed line.</summary>
        public static bool DialogOpen => !OpenDialogs.IsEmpty;

        /// <summary>Gives a typed line to the oldest open dialog; false when none waits (the line is a command).</summary>
        public static bool Answered(string line)
        {
            if (!OpenDialogs.TryDequeue(out var dialog)) return false;
            dialog.SetResult(line);
            return true;
        }

        static string ReadAnswer()
        {
            var dialog = new TaskCompletionSource<string>();
            OpenDialogs.Enqueue(dialog);
            return dialog.Task.Result;
        }

        static string ConsoleAnswer(DialogRequest request)
        {
            Console.WriteLine(request);
            switch (request.Kind)
            {
                case "prompt":
                case "scan":
                    Console.Write("> 输入 (空行=取消): ");
                    var text = ReadAnswer();
                    return string.IsNullOrEmpty(text) ? null : text;
                case "sheet":
                    for (int i = 0; i < request.Buttons.Length; i++) Console.WriteLine($"  {i}: {request.Buttons[i]}");
                    Console.Write("> 选择序号 (空行=取消): ");
                    return int.TryParse(ReadAnswer(), out var n) && n >= 0 && n < request.Buttons.Length ? request.Buttons[n] : request.Cancel;
                default:
                    if (request.Cancel == null || request.Accept == null) { Console.WriteLine($"  ({request.Accept ?? request.Cancel})"); return request.Accept ?? request.Cancel; }
                    Console.Write($"> y={request.Accept} / n={request.Cancel}: ");
                    return ReadAnswer()?.Trim().ToLowerInvariant() == "y" ? request.Accept : request.Cancel;
            }
        }
    }

    /// <summary>
    /// The platform element of both handlers is a bare object. No native control is made, so mapped
    /// properties such as text, colors and size go nowhere, unlike a platform handler, which
    /// creates and updates a native view.
    /// </summary>
    class HeadlessElementHandler : ElementHandler<IElement, object>
    {
        public HeadlessElementHandler() : base(new PropertyMapper<IElement, HeadlessElementHandler>()) { }
        protected override object CreatePlatformElement() => new object();
    }

    class HeadlessViewHandler : ViewHandler<IView, object>
    {
        public HeadlessViewHandler() : base(new PropertyMapper<IView, HeadlessViewHandler>()) { }
        protected override object CreatePlatformView() => new object();
    }

    class ServiceProviderWithFallback : IServiceProvider, IKeyedServiceProvider
    {
        readonly ServiceProvider _own;
        readonly IServiceProvider _app;
        public ServiceProviderWithFallback(ServiceProvider own, IServiceProvider app) { _own = own; _app = app; }
        public object GetService(Type serviceType) => _own.GetService(serviceType) ?? _app.GetService(serviceType);
        public object GetKeyedService(Type serviceType, object serviceKey) => _own.GetKeyedService(serviceType, serviceKey) ?? (_app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);
        public object GetRequiredKeyedService(Type serviceType, object serviceKey) => GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException(serviceType.Name);
    }

    /// <summary>Runs work at once on the calling thread; timers tick on the thread pool.</summary>
    class HostDispatcherProvider : IDispatcherProvider
    {
        readonly HostDispatcher _dispatcher = new();
        public IDispatcher GetForCurrentThread() => _dispatcher;
    }

    class HostDispatcher : IDispatcher
    {
        /// <summary>
        /// No dispatch is ever required, and Dispatch runs the action inline before returning. A
        /// platform dispatcher queues the action to the UI thread and returns first, so code that
        /// follows a Dispatch call here already sees the action's effects.
        /// </summary>
        public bool IsDispatchRequired => false;
        public bool Dispatch(Action action) { action(); return true; }
        /// <summary>
        /// The delayed action runs on a thread-pool continuation, not on the dispatcher's thread as
        /// on a platform.
        /// </summary>
        public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => action()); return true; }
        public IDispatcherTimer CreateTimer() => new HostTimer();
    }

    class HostTimer : IDispatcherTimer
    {
        Timer _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;
        public void Start()
        {
            IsRunning = true;
            _timer = new Timer(_ => { if (!IsRepeating) Stop(); Tick?.Invoke(this, EventArgs.Empty); }, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }
        public void Stop() { IsRunning = false; _timer?.Dispose(); }
    }

    /// <summary>
    /// Values live only in this dictionary for the life of the process, whereas platform
    /// preferences persist on the device across runs.
    /// </summary>
    class MemoryPreferences : Microsoft.Maui.Storage.IPreferences
    {
        readonly Dictionary<string, object> _values = new();
        string K(string key, string shared) => (shared ?? "") + "/" + key;
        public bool ContainsKey(string key, string sharedName = null) { lock (_values) return _values.ContainsKey(K(key, sharedName)); }
        public void Remove(string key, string sharedName = null) { lock (_values) _values.Remove(K(key, sharedName)); }
        public void Clear(string sharedName = null) { lock (_values) foreach (var k in _values.Keys.Where(k => k.StartsWith((sharedName ?? "") + "/")).ToList()) _values.Remove(k); }
        public void Set<T>(string key, T value, string sharedName = null) { lock (_values) _values[K(key, sharedName)] = value; }
        public T Get<T>(string key, T defaultValue, string sharedName = null) { lock (_values) return _values.TryGetValue(K(key, sharedName), out var v) && v is T t ? t : defaultValue; }
    }

    /// <summary>
    /// Values are kept in memory in plain form and lost at exit, whereas platform secure storage
    /// encrypts them and persists them on the device.
    /// </summary>
    class MemorySecureStorage : Microsoft.Maui.Storage.ISecureStorage
    {
        readonly Dictionary<string, string> _values = new();
        public Task<string> GetAsync(string key) { lock (_values) return Task.FromResult(_values.TryGetValue(key, out var v) ? v : null); }
        public Task SetAsync(string key, string value) { lock (_values) _values[key] = value; return Task.CompletedTask; }
        public bool Remove(string key) { lock (_values) return _values.Remove(key); }
        public void RemoveAll() { lock (_values) _values.Clear(); }
    }
}
