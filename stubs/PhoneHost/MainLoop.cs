// Stand-in for the phone/host: the phone's main (UI) thread, its dispatcher, timers and synchronization context.
using Microsoft.Maui.Dispatching;

namespace PhoneHost;

/// <summary>
/// One thread that runs queued work in order, and delayed work when it falls due: the phone's main
/// thread. Work that throws is reported to <see cref="Crashed"/> and the loop goes on.
/// </summary>
public sealed class MainLoop : IDisposable
{
    private readonly object _gate = new();
    private readonly Queue<Action> _ready = new();
    private readonly PriorityQueue<Action, (long Due, long Seq)> _delayed = new();
    private readonly Thread _thread;
    private long _seq;
    private bool _stopped;

    public MainLoop(string name = "main")
    {
        SynchronizationContext = new LoopSynchronizationContext(this);
        Dispatcher = new LoopDispatcher(this);
        _thread = new Thread(Run) { IsBackground = true, Name = name };
        _thread.Start();
    }

    /// <summary>Raised (on the loop thread) with any exception that queued work let escape.</summary>
    public event Action<Exception>? Crashed;

    public SynchronizationContext SynchronizationContext { get; }

    public IDispatcher Dispatcher { get; }

    public bool IsLoopThread => Thread.CurrentThread == _thread;

    public bool IsStopped
    {
        get { lock (_gate) return _stopped; }
    }

    /// <summary>Queues work; false once the loop has stopped.</summary>
    public bool Post(Action action) => PostDelayed(TimeSpan.Zero, action);

    public bool PostDelayed(TimeSpan delay, Action action)
    {
        ArgumentNullException.ThrowIfNull(action);
        lock (_gate)
        {
            if (_stopped)
                return false;
            if (delay <= TimeSpan.Zero)
                _ready.Enqueue(action);
            else
                _delayed.Enqueue(action, (Environment.TickCount64 + (long)Math.Ceiling(delay.TotalMilliseconds), _seq++));
            Monitor.Pulse(_gate);
            return true;
        }
    }

    /// <summary>Runs the function on the loop (inline when already on it) and completes with its result.</summary>
    public Task<T> InvokeAsync<T>(Func<Task<T>> function)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        void Start()
        {
            try
            {
                function().ContinueWith(t =>
                {
                    if (t.IsFaulted) done.TrySetException(t.Exception!.InnerExceptions);
                    else if (t.IsCanceled) done.TrySetCanceled();
                    else done.TrySetResult(t.Result);
                }, TaskScheduler.Default);
            }
            catch (Exception e)
            {
                done.TrySetException(e);
            }
        }
        if (IsLoopThread)
            Start();
        else if (!Post(Start))
            done.TrySetException(new InvalidOperationException("The phone's main loop has stopped."));
        return done.Task;
    }

    /// <summary>Completes once everything queued before this call (not delayed work) has run.</summary>
    public Task DrainAsync() => InvokeAsync(() => Task.FromResult(true));

    public void Dispose()
    {
        lock (_gate)
        {
            _stopped = true;
            _ready.Clear();
            _delayed.Clear();
            Monitor.Pulse(_gate);
        }
        if (!IsLoopThread)
            _thread.Join(TimeSpan.FromSeconds(5));
    }

    private void Run()
    {
        SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
        while (true)
        {
            Action? next = null;
            lock (_gate)
            {
                while (next is null)
                {
                    if (_stopped)
                        return;
                    long now = Environment.TickCount64;
                    while (_delayed.TryPeek(out var due, out var key) && key.Due <= now)
                    {
                        _delayed.Dequeue();
                        _ready.Enqueue(due);
                    }
                    if (_ready.Count > 0)
                    {
                        next = _ready.Dequeue();
                        break;
                    }
                    int wait = _delayed.TryPeek(out _, out var first) ? (int)Math.Max(1, first.Due - now) : Timeout.Infinite;
                    Monitor.Wait(_gate, wait);
                }
            }
            try
            {
                next();
            }
            catch (Exception e)
            {
                try { Crashed?.Invoke(e); } catch { /* the report itself must not stop the loop */ }
            }
        }
    }
}

/// <summary>Sends <c>await</c> continuations (and async void exceptions) back to the loop.</summary>
internal sealed class LoopSynchronizationContext : SynchronizationContext
{
    private readonly MainLoop _loop;

    public LoopSynchronizationContext(MainLoop loop) => _loop = loop;

    public override void Post(SendOrPostCallback d, object? state) => _loop.Post(() => d(state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (_loop.IsLoopThread)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Exception? error = null;
        if (!_loop.Post(() =>
            {
                try { d(state); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }))
            throw new InvalidOperationException("The phone's main loop has stopped.");
        done.Wait();
        if (error is not null)
            throw error;
    }

    public override SynchronizationContext CreateCopy() => this;
}

/// <summary>The MAUI dispatcher of the loop.</summary>
internal sealed class LoopDispatcher : IDispatcher
{
    private readonly MainLoop _loop;

    public LoopDispatcher(MainLoop loop) => _loop = loop;

    public bool IsDispatchRequired => !_loop.IsLoopThread;

    public bool Dispatch(Action action) => _loop.Post(action);

    public bool DispatchDelayed(TimeSpan delay, Action action) => _loop.PostDelayed(delay, action);

    public IDispatcherTimer CreateTimer() => new LoopTimer(_loop);
}

/// <summary>A dispatcher timer: Tick runs on the loop.</summary>
internal sealed class LoopTimer : IDispatcherTimer
{
    private readonly MainLoop _loop;
    private int _generation;

    public LoopTimer(MainLoop loop) => _loop = loop;

    public TimeSpan Interval { get; set; }

    public bool IsRepeating { get; set; } = true;

    public bool IsRunning { get; private set; }

    public event EventHandler? Tick;

    public void Start()
    {
        if (IsRunning)
            return;
        IsRunning = true;
        Schedule(Interlocked.Increment(ref _generation));
    }

    public void Stop()
    {
        IsRunning = false;
        Interlocked.Increment(ref _generation);
    }

    private void Schedule(int generation)
    {
        _loop.PostDelayed(Interval, () =>
        {
            if (!IsRunning || generation != Volatile.Read(ref _generation))
                return;
            if (!IsRepeating)
                IsRunning = false;
            Tick?.Invoke(this, EventArgs.Empty);
            if (IsRunning && IsRepeating && generation == Volatile.Read(ref _generation))
                Schedule(generation);
        });
    }
}

/// <summary>Gives every thread the loop's dispatcher, so work from any thread ends up on the main thread.</summary>
internal sealed class LoopDispatcherProvider : IDispatcherProvider
{
    private readonly IDispatcher _dispatcher;

    public LoopDispatcherProvider(IDispatcher dispatcher) => _dispatcher = dispatcher;

    public IDispatcher GetForCurrentThread() => _dispatcher;
}
