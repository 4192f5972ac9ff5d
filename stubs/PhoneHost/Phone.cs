// Stand-in for the phone/host: starts the app as a phone does and lets a program or a test use it in-process.
using System.Collections.Concurrent;
using System.Reflection;
using AuLottery.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using Mopups.Services;
using Plugin.FirebasePushNotifications;

namespace PhoneHost;

/// <summary>How a phone is started.</summary>
public sealed class PhoneOptions
{
    /// <summary>The preferences file; a missing file is a first launch. Default: preferences.json in <see cref="DataDirectory"/>.</summary>
    public string? PreferencesFile { get; init; }

    /// <summary>The app's data and cache folders go here. Default: a new temporary folder.</summary>
    public string? DataDirectory { get; init; }

    /// <summary>Answers for the dialogs to come; each is used for the first dialog that offers it.</summary>
    public IEnumerable<string> Answers { get; init; } = Array.Empty<string>();

    /// <summary>Asked first for each dialog: the button to press, or null for the next queued answer or else cancel.</summary>
    public Func<PhoneDialog, string?>? Answerer { get; init; }

    /// <summary>Whether the phone has Internet at start.</summary>
    public bool Online { get; init; } = true;

    /// <summary>Whether what the app prints also goes to the real console (it is always kept in <see cref="Phone.Output"/>).</summary>
    public bool Echo { get; init; } = true;

    /// <summary>Whether the app's log lines also go to standard error.</summary>
    public bool EchoLog { get; init; }
}

/// <summary>An alert or action sheet the app showed, and the button the phone pressed.</summary>
public sealed record PhoneDialog(string Kind, string? Title, string? Message, IReadOnlyList<string> Buttons, string? Cancel)
{
    public string? Answer { get; internal set; }
}

/// <summary>
/// The phone, in-process: <see cref="StartAsync"/> installs the device services and the main
/// thread, starts the app (MauiProgram.CreateMauiApp, its Application, a Window with handlers,
/// Created and Activated, so App.OnStart runs) and keeps a record of what the app printed, the
/// dialogs it showed and what it opened. One phone runs at a time in a process; another start
/// waits until the running one is disposed.
/// </summary>
public sealed class Phone : IAsyncDisposable
{
    private static readonly SemaphoreSlim OnePhone = new(1, 1);

    private readonly object _gate = new();
    private readonly List<string> _output = new();
    private readonly List<string> _log = new();
    private readonly List<PhoneDialog> _dialogs = new();
    private readonly List<string> _answers = new();
    private readonly List<Exception> _crashes = new();
    private readonly MainLoop _loop;
    private readonly HostConnectivity _network = new();
    private MauiApp? _mauiApp;
    private IMauiContext? _context;
    private bool _stopped;
    private bool _disposed;
    private int _requestsInFlight;
    private IDisposable? _httpWatch;

    internal readonly List<string> BrowsedList = new();
    internal readonly List<string> SharedList = new();
    internal readonly List<string> EmailList = new();

    private Phone(PhoneOptions options, string dataDirectory, string preferencesFile)
    {
        Echo = options.Echo;
        EchoLog = options.EchoLog;
        Answerer = options.Answerer;
        _answers.AddRange(options.Answers);
        DataDirectory = dataDirectory;
        Preferences = new PreferencesStore(preferencesFile);
        _loop = new MainLoop();
        _loop.Crashed += OnCrash;
        _network.NetworkAccess = options.Online ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public Application App { get; private set; } = null!;

    public Window Window { get; private set; } = null!;

    /// <summary>The app's services (those MauiProgram registered).</summary>
    public IServiceProvider Services => _mauiApp!.Services;

    /// <summary>The preferences, as stored in the preferences file.</summary>
    public PreferencesStore Preferences { get; }

    public string DataDirectory { get; }

    /// <summary>The push service stand-in the app uses.</summary>
    public FirebasePushNotificationManager Push => Services.GetRequiredService<FirebasePushNotificationManager>();

    /// <summary>The loop thread's dispatcher (the phone's main thread).</summary>
    public IDispatcher Dispatcher => _loop.Dispatcher;

    /// <summary>Every line printed while the phone ran ([Snackbar] ..., [Alert] ..., ...), in order.</summary>
    public IReadOnlyList<string> Output => Snapshot(_output);

    /// <summary>The app's log lines (ILogger), in order; none while MauiProgram configures no logging.</summary>
    public IReadOnlyList<string> Log => Snapshot(_log);

    /// <summary>The alerts and action sheets shown, with the answers given.</summary>
    public IReadOnlyList<PhoneDialog> Alerts => Snapshot(_dialogs);

    /// <summary>Addresses opened in the browser.</summary>
    public IReadOnlyList<string> Browsed => Snapshot(BrowsedList);

    /// <summary>Files handed to the share sheet.</summary>
    public IReadOnlyList<string> Shared => Snapshot(SharedList);

    /// <summary>Mails composed ("to subject").</summary>
    public IReadOnlyList<string> Emails => Snapshot(EmailList);

    /// <summary>Exceptions that work on the main thread let escape (on a phone: crashes).</summary>
    public IReadOnlyList<Exception> Crashes => Snapshot(_crashes);

    /// <summary>Whether the app called Application.Quit.</summary>
    public bool Quit { get; private set; }

    /// <summary>Asked first for each dialog (see <see cref="PhoneOptions.Answerer"/>).</summary>
    public Func<PhoneDialog, string?>? Answerer { get; set; }

    /// <summary>Whether the phone has Internet; switching raises Connectivity.ConnectivityChanged.</summary>
    public bool Online
    {
        get => _network.NetworkAccess == NetworkAccess.Internet;
        set => _network.NetworkAccess = value ? NetworkAccess.Internet : NetworkAccess.None;
    }

    internal bool Echo { get; }

    internal bool EchoLog { get; }

    /// <summary>Starts a phone with the app on it. The returned phone has run Created and Activated.</summary>
    public static async Task<Phone> StartAsync(PhoneOptions? options = null)
    {
        options ??= new PhoneOptions();
        if (!await OnePhone.WaitAsync(TimeSpan.FromMinutes(2)))
            throw new InvalidOperationException("Another phone is still running in this process: dispose it first.");
        Phone? phone = null;
        try
        {
            var data = options.DataDirectory ?? Path.Combine(Path.GetTempPath(), "aulottery-phone-" + Guid.NewGuid().ToString("N")[..8]);
            Directory.CreateDirectory(data);
            phone = new Phone(options, Path.GetFullPath(data), options.PreferencesFile ?? Path.Combine(data, "preferences.json"));
            phone.InstallDevice();
            await phone._loop.InvokeAsync(() => Task.FromResult(phone.Launch()));
            return phone;
        }
        catch
        {
            if (phone is not null)
                await phone.DisposeAsync();
            else
                OnePhone.Release();
            throw;
        }
    }

    /// <summary>Adds an answer for a dialog to come.</summary>
    public void AnswerNext(string button)
    {
        lock (_gate)
            _answers.Add(button);
    }

    public Task InvokeAsync(Action action) => _loop.InvokeAsync(() => { action(); return Task.FromResult(true); });

    public Task InvokeAsync(Func<Task> action) => _loop.InvokeAsync(async () => { await action(); return true; });

    public Task<T> InvokeAsync<T>(Func<T> function) => _loop.InvokeAsync(() => Task.FromResult(function()));

    public Task<T> InvokeAsync<T>(Func<Task<T>> function) => _loop.InvokeAsync(function);

    /// <summary>Checks the condition on the main thread until it holds (true) or the time is up (false).</summary>
    public async Task<bool> WaitUntilAsync(Func<bool> condition, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (true)
        {
            var check = InvokeAsync(condition);
            var left = end - DateTime.UtcNow;
            if (await Task.WhenAny(check, Task.Delay(left > TimeSpan.Zero ? left : TimeSpan.Zero)) == check && await check)
                return true;
            if (DateTime.UtcNow >= end || _loop.IsStopped)
                return false;
            await Task.Delay(50);
        }
    }

    /// <summary>The page the user sees (a Shell's current page, a NavigationPage's top page, or a modal page over them).</summary>
    public Page? CurrentPage => OnLoop(() => Window.Navigation.ModalStack.LastOrDefault() is { } modal ? ScreenText.Shown(modal) : ScreenText.Shown(Window.Page));

    /// <summary>The screen as a text tree (format: README.md beside the host).</summary>
    public string DescribeScreen() => OnLoop(() => ScreenText.Describe(Window, MopupService.Instance.PopupStack));

    /// <summary>
    /// The first visible element of the type on screen, topmost first (popups, modal pages, the
    /// page), whose text, x:Name, image, Picker title or (for a switch) label beside it is
    /// <paramref name="textOrName"/> (any, when null). Callable from any thread.
    /// </summary>
    public T? Find<T>(string? textOrName = null) where T : Element =>
        OnLoop(() => OnScreen().OfType<T>().FirstOrDefault(e => textOrName is null || Names(e).Contains(textOrName)));

    /// <summary>All visible elements of the type on screen, topmost first. Callable from any thread.</summary>
    public IReadOnlyList<T> FindAll<T>() where T : Element => OnLoop(() => OnScreen().OfType<T>().ToList());

    /// <summary>
    /// Taps the visible element found as by <see cref="Find{T}"/>: a button or image button is
    /// pressed, a switch or check box flips, an element with a tap gesture is tapped. Throws
    /// when there is none or it is disabled.
    /// </summary>
    public Task TapAsync(string textOrName) => InvokeAsync(() =>
    {
        var element = OnScreen().OfType<VisualElement>().FirstOrDefault(e => Tappable(e) && Names(e).Contains(textOrName))
            ?? throw new InvalidOperationException($"Nothing on screen to tap is called \"{textOrName}\".");
        if (!element.IsEnabled)
            throw new InvalidOperationException($"\"{textOrName}\" is disabled.");
        Console.WriteLine($"[Tap] {textOrName}");
        switch (element)
        {
            case IButton button:
                button.Pressed();
                button.Released();
                button.Clicked();
                break;
            case Switch toggle:
                toggle.IsToggled = !toggle.IsToggled;
                break;
            case CheckBox check:
                check.IsChecked = !check.IsChecked;
                break;
            case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap:
                // SendTapped runs the command and raises Tapped, as a tap on the screen does.
                var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);
                if (send is not null)
                    send.Invoke(tap, [view, null]);
                else if (tap.Command?.CanExecute(tap.CommandParameter) == true)
                    tap.Command.Execute(tap.CommandParameter);
                break;
        }
    });

    /// <summary>A notification arrives (push stand-in's DeliverNotification, on the main thread).</summary>
    public Task DeliverNotificationAsync(IDictionary<string, object> data) => InvokeAsync(() =>
    {
        Console.WriteLine($"[Push] received {string.Join(" ", data.Select(p => $"{p.Key}={p.Value}"))}");
        Push.DeliverNotification(data);
    });

    /// <summary>The user taps a notification (push stand-in's OpenNotification, on the main thread).</summary>
    public Task OpenNotificationAsync(IDictionary<string, object> data) => InvokeAsync(() =>
    {
        Console.WriteLine($"[Push] opened {string.Join(" ", data.Select(p => $"{p.Key}={p.Value}"))}");
        Push.OpenNotification(data);
    });

    /// <summary>
    /// The app goes to the background: Deactivated and Stopped (App.OnSleep, which sends the
    /// queued activities to the server); waits until the app's requests have finished (at most 10 s).
    /// </summary>
    public async Task StopAsync()
    {
        if (_stopped || _loop.IsStopped)
            return;
        _stopped = true;
        await InvokeAsync(() =>
        {
            ((IWindow)Window).Deactivated();
            ((IWindow)Window).Stopped();
        });
        await SettleAsync(TimeSpan.FromSeconds(10));
    }

    /// <summary>The app comes back from the background: Resumed (App.OnResume) and Activated.</summary>
    public async Task ResumeAsync()
    {
        if (!_stopped || Quit)
            return;
        _stopped = false;
        await InvokeAsync(() =>
        {
            ((IWindow)Window).Resumed();
            ((IWindow)Window).Activated();
        });
    }

    /// <summary>Waits until the main thread is idle and no HTTP request of the app is under way, or the time is up.</summary>
    public async Task SettleAsync(TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        int quiet = 0;
        while (DateTime.UtcNow < end && !_loop.IsStopped && quiet < 3)
        {
            await _loop.DrainAsync();
            quiet = Volatile.Read(ref _requestsInFlight) == 0 ? quiet + 1 : 0;
            await Task.Delay(50);
        }
    }

    /// <summary>Stops the app if it still runs, closes the window and popups and frees the phone for the next start.</summary>
    public async ValueTask DisposeAsync()
    {
        if (_disposed)
            return;
        _disposed = true;
        try
        {
            if (Window is not null && !_loop.IsStopped)
            {
                await StopAsync();
                await SettleAsync(TimeSpan.FromSeconds(10));   // after Quit: OnSleep's requests
                await InvokeAsync(async () =>
                {
                    await MopupService.Instance.PopAllAsync(false);
                    ((IWindow)Window).Destroying();
                });
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"[Host] teardown: {e.GetType().Name}: {e.Message}");
        }
        finally
        {
            _httpWatch?.Dispose();
            _loop.Dispose();
            if (_mauiApp is not null)
                await _mauiApp.DisposeAsync();
            // Work the old app still has in flight finds a main thread that takes nothing.
            SetMainThread(() => false, _ => { });
            HostConnectivity.RestoreNetwork();
            ConsoleTee.Attach(null);
            OnePhone.Release();
        }
    }

    internal void Record(List<string> list, string value)
    {
        lock (_gate)
            list.Add(value);
    }

    internal void AddOutput(string line)
    {
        lock (_gate)
            _output.Add(line);
    }

    internal void AddLog(string line, Exception? exception)
    {
        lock (_gate)
            _log.Add(line);
        if (EchoLog)
            Console.Error.WriteLine("[Log] " + line);
    }

    internal Task<bool> ShowAlert(Page page, AlertArguments alert)
    {
        var buttons = new[] { alert.Accept, alert.Cancel }.OfType<string>().ToList();
        Console.WriteLine($"[Alert] {alert.Title} | {alert.Message} | {string.Join(", ", buttons)}");
        var answer = Decide(new PhoneDialog("Alert", alert.Title, alert.Message, buttons, alert.Cancel), alert.Cancel ?? alert.Accept);
        return Later(alert.Accept is not null && answer == alert.Accept);
    }

    internal Task<string?> ShowActionSheet(Page page, ActionSheetArguments sheet)
    {
        var buttons = (sheet.Buttons ?? Enumerable.Empty<string>())
            .Append(sheet.Destruction).Append(sheet.Cancel).OfType<string>().ToList();
        Console.WriteLine($"[ActionSheet] {sheet.Title} | {string.Join(", ", buttons)}");
        var answer = Decide(new PhoneDialog("ActionSheet", sheet.Title, null, buttons, sheet.Cancel), sheet.Cancel);
        return Later(answer);
    }

    internal void OnAppQuit()
    {
        if (Quit)
            return;
        Quit = true;
        Console.WriteLine("[Host] the app quit");
        _stopped = true;
        ((IWindow)Window).Deactivated();
        ((IWindow)Window).Stopped();
    }

    private string? Decide(PhoneDialog dialog, string? fallback)
    {
        string? answer = null;
        try
        {
            answer = Answerer?.Invoke(dialog);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"[Host] answerer failed: {e.Message}");
        }
        lock (_gate)
        {
            if (answer is null || !dialog.Buttons.Contains(answer))
            {
                var queued = _answers.FindIndex(dialog.Buttons.Contains);
                if (queued >= 0)
                {
                    answer = _answers[queued];
                    _answers.RemoveAt(queued);
                }
                else
                    answer = fallback;
            }
            dialog.Answer = answer;
            _dialogs.Add(dialog);
        }
        Console.WriteLine($"[Answer] {answer ?? "(dismissed)"}");
        return answer;
    }

    /// <summary>The user presses the button a moment later, on the main thread.</summary>
    private Task<T> Later<T>(T result)
    {
        var pressed = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        if (!_loop.Post(() => pressed.TrySetResult(result)))
            pressed.TrySetResult(result);
        return pressed.Task;
    }

    private void OnCrash(Exception e)
    {
        lock (_gate)
            _crashes.Add(e);
        Console.WriteLine($"[Crash] {e.GetType().Name}: {e.Message}");
        Console.Error.WriteLine(e);
    }

    /// <summary>Everything a phone supplies before it starts an app: main thread, device services, fonts.</summary>
    private void InstallDevice()
    {
        ConsoleTee.Attach(this);
        DispatcherProvider.SetCurrent(new LoopDispatcherProvider(_loop.Dispatcher));
        SetMainThread(() => _loop.IsLoopThread, action => _loop.Post(action));

        var appAssembly = typeof(MauiProgram).Assembly;
        var appInfo = new HostAppInfo(appAssembly);
        var outside = new HostOutsideApps(this);
        Install(typeof(Microsoft.Maui.Storage.Preferences), "SetDefault", Preferences);
        Install(typeof(VersionTracking), "SetDefault", new HostVersionTracking(Preferences, appInfo.VersionString, appInfo.BuildString));
        Install(typeof(Browser), "SetDefault", outside);
        Install(typeof(Share), "SetDefault", outside);
        Install(typeof(Email), "SetDefault", outside);
        Install(typeof(Vibration), "SetDefault", outside);
        Install(typeof(Screenshot), "SetDefault", new HostScreenshot());
        Install(typeof(AppInfo), "SetCurrent", appInfo);
        Install(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        Install(typeof(DeviceDisplay), "SetCurrent", new HostDeviceDisplay());
        Install(typeof(Connectivity), "SetCurrent", _network);
        Install(typeof(FileSystem), "SetCurrent", new HostFileSystem(DataDirectory, appAssembly));
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new HostFontNamedSizes());
        _httpWatch = HttpWatch.Start(this);
        // A phone starts the app in a new process; in this one, an earlier phone's app may still
        // be registered for messages (its view models live on while their timers run).
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
    }

    /// <summary>On the main thread: the app's start, as a phone's launcher activity does it.</summary>
    private bool Launch()
    {
        _mauiApp = MauiProgram.CreateMauiApp();
        _mauiApp.Services.GetService<ILoggerFactory>()?.AddProvider(new PhoneLogProvider(this));
        var services = new HostServices(_mauiApp.Services, this, _loop.Dispatcher);
        var platform = new HostPlatformApplication(services);
        IPlatformApplication.Current = platform;
        _context = new MauiContext(services);

        App = (Application)_mauiApp.Services.GetRequiredService<IApplication>();
        platform.Application = App;
        App.ToHandler(_context);

        Window = (Window)((IApplication)App).CreateWindow(new ActivationState(_context));
        Window.DescendantAdded += (s, e) => HostHandlersFactory.Realize(e.Element, _context);
        Window.ToHandler(_context);
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
        Console.WriteLine($"[Host] started {AppInfo.Name} {AppInfo.VersionString}; first launch: {VersionTracking.IsFirstLaunchEver}; page: {ScreenText.Shown(Window.Page)?.GetType().Name ?? "(none)"}");
        return true;
    }

    private T OnLoop<T>(Func<T> function) =>
        _loop.IsLoopThread ? function() : _loop.InvokeAsync(() => Task.FromResult(function())).GetAwaiter().GetResult();

    private List<T> Snapshot<T>(List<T> list)
    {
        lock (_gate)
            return list.ToList();
    }

    /// <summary>The visible elements, topmost first: popups, modal pages, then the page.</summary>
    private IEnumerable<Element> OnScreen() =>
        MopupService.Instance.PopupStack.Reverse().Cast<Page>()
            .Concat(Window.Navigation.ModalStack.Reverse().Select(ScreenText.Shown))
            .Append(ScreenText.Shown(Window.Page))
            .OfType<Page>()
            .SelectMany(ScreenText.Visible);

    private static bool Tappable(Element element) =>
        element is IButton or Switch or CheckBox
        || (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any());

    private static IEnumerable<string> Names(Element element)
    {
        if (!string.IsNullOrEmpty(element.StyleId)) yield return element.StyleId;
        switch (element)
        {
            case Button { Text: { } text }: yield return text; break;
            case Label { Text: { } text }: yield return text; break;
            case Entry { Text: { } text }: yield return text; break;
            case Picker { Title: { } title }: yield return title; break;
            case ImageButton { Source: FileImageSource file }: yield return file.File; break;
            case Image { Source: FileImageSource file }: yield return file.File; break;
            case Switch or CheckBox when element.Parent is Layout row:
                // A switch is known by the label beside it, as a screen reader reads it.
                foreach (var label in row.Children.OfType<Label>())
                    if (label.Text is { } text)
                        yield return text;
                break;
        }
    }

    private static void Install(Type type, string setter, object implementation)
    {
        var method = type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(type.FullName, setter);
        method.Invoke(null, [implementation]);
    }

    private static void SetMainThread(Func<bool> isMainThread, Action<Action> beginInvoke)
    {
        var method = typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)
            ?? throw new MissingMethodException(nameof(MainThread), "SetCustomImplementation");
        method.Invoke(null, [isMainThread, beginInvoke]);
    }

    /// <summary>Counts the app's HTTP requests under way (from the HTTP client's diagnostic events).</summary>
    private sealed class HttpWatch : IObserver<System.Diagnostics.DiagnosticListener>, IObserver<KeyValuePair<string, object?>>
    {
        private readonly Phone _phone;
        private readonly List<IDisposable> _subscriptions = new();

        private HttpWatch(Phone phone) => _phone = phone;

        public static IDisposable Start(Phone phone)
        {
            var watch = new HttpWatch(phone);
            var all = System.Diagnostics.DiagnosticListener.AllListeners.Subscribe(watch);
            return new Unsubscriber(() =>
            {
                all.Dispose();
                lock (watch._subscriptions)
                    watch._subscriptions.ForEach(s => s.Dispose());
            });
        }

        public void OnNext(System.Diagnostics.DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                lock (_subscriptions)
                    _subscriptions.Add(listener.Subscribe(this));
        }

        public void OnNext(KeyValuePair<string, object?> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref _phone._requestsInFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref _phone._requestsInFlight);
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }

        private sealed class Unsubscriber(Action dispose) : IDisposable
        {
            public void Dispose() => dispose();
        }
    }
}
