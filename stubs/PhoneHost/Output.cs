// Stand-in for the phone/host: what the app and the stand-ins print (the screen's messages) and log (the phone's log).
using System.Text;
using Microsoft.Extensions.Logging;

namespace PhoneHost;

/// <summary>
/// Sits in front of Console.Out once a phone starts: every line written goes on to the real
/// output (unless the phone is quiet) and into the running phone's list of lines, in order.
/// </summary>
internal sealed class ConsoleTee : TextWriter
{
    private static ConsoleTee? _installed;
    private readonly TextWriter _inner;
    private readonly StringBuilder _line = new();
    private readonly object _gate = new();
    private Phone? _phone;

    private ConsoleTee(TextWriter inner) => _inner = inner;

    public override Encoding Encoding => _inner.Encoding;

    /// <summary>Routes the console's lines to this phone from now on (null: to none).</summary>
    public static void Attach(Phone? phone)
    {
        lock (typeof(ConsoleTee))
        {
            if (_installed is null)
            {
                _installed = new ConsoleTee(Console.Out);
                Console.SetOut(_installed);
            }
            lock (_installed._gate)
            {
                _installed.FlushLine();
                _installed._phone = phone;
            }
        }
    }

    public override void Write(char value)
    {
        lock (_gate)
        {
            if (_phone?.Echo != false)
                _inner.Write(value);
            if (value == '\n')
                FlushLine();
            else if (value != '\r')
                _line.Append(value);
        }
    }

    public override void Write(string? value)
    {
        if (value is null)
            return;
        lock (_gate)
        {
            foreach (var c in value)
                Write(c);
        }
    }

    public override void WriteLine(string? value)
    {
        lock (_gate)
        {
            Write(value);
            Write('\n');
        }
    }

    public override void Flush()
    {
        lock (_gate)
            _inner.Flush();
    }

    private void FlushLine()
    {
        if (_line.Length == 0)
            return;
        _phone?.AddOutput(_line.ToString());
        _line.Clear();
    }
}

/// <summary>The phone's log (logcat): the app's ILogger output, kept in order.</summary>
internal sealed class PhoneLogProvider : ILoggerProvider
{
    private readonly Phone _phone;

    public PhoneLogProvider(Phone phone) => _phone = phone;

    public ILogger CreateLogger(string categoryName) => new PhoneLogger(_phone, categoryName);

    public void Dispose() { }

    private sealed class PhoneLogger : ILogger
    {
        private readonly Phone _phone;
        private readonly string _category;

        public PhoneLogger(Phone phone, string category)
        {
            _phone = phone;
            _category = category;
        }

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

        public bool IsEnabled(LogLevel logLevel) => logLevel >= LogLevel.Information;

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;
            var text = $"{logLevel} {_category}: {formatter(state, exception)}";
            if (exception is not null)
                text += $" [{exception.GetType().Name}: {exception.Message}]";
            _phone.AddLog(text.ReplaceLineEndings(" "), exception);
        }
    }
}
