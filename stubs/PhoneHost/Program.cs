// Stand-in for the phone/host: the command line over Phone (see Usage below).
using System.Globalization;
using Microsoft.Maui.Controls;

namespace PhoneHost;

public static class Program
{
    private const string Usage = """
        PhoneHost: the stand-in for the phone. Starts the app, runs it, prints the screen, stops it.
          --prefs FILE          preferences file; a missing file is a first launch
                                (default: preferences.json in the data folder)
          --data DIR            the app's data and cache folders (default: a new temporary folder)
          --seconds N           seconds the app runs before the screen is printed (default 10)
          --answer TEXT         press TEXT in the first dialog that offers it (repeatable);
                                other dialogs get their cancel button
          --offline             start without Internet
          --notify S k=v ...    S seconds after start a notification arrives with that data
          --open S k=v ...      S seconds after start the user taps a notification with that data
          --tap S TEXT          S seconds after start tap the button (text, x:Name or image) TEXT
          --pick S ITEM         S seconds after start choose ITEM in the visible Picker that has it
          --log                 also print the app's log lines to standard error
        The app's server is AULOTTERY_API_URL (default http://127.0.0.1:5080).
        """;

    public static async Task<int> Main(string[] args)
    {
        string? prefs = null, data = null;
        double seconds = 10;
        bool offline = false, log = false;
        var answers = new List<string>();
        var steps = new List<(double At, string Kind, string[] Values)>();
        try
        {
            for (int i = 0; i < args.Length; i++)
            {
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException($"{args[i]} needs a value");
                double At() => double.Parse(Next(), CultureInfo.InvariantCulture);
                switch (args[i])
                {
                    case "-h" or "--help": Console.WriteLine(Usage); return 0;
                    case "--prefs": prefs = Next(); break;
                    case "--data": data = Next(); break;
                    case "--seconds": seconds = At(); break;
                    case "--answer": answers.Add(Next()); break;
                    case "--offline": offline = true; break;
                    case "--log": log = true; break;
                    case "--tap" or "--pick":
                        var kind = args[i];
                        steps.Add((At(), kind, [Next()]));
                        break;
                    case "--notify" or "--open":
                        var what = args[i];
                        var at = At();
                        var pairs = new List<string>();
                        while (i + 1 < args.Length && !args[i + 1].StartsWith("--", StringComparison.Ordinal))
                            pairs.Add(args[++i]);
                        if (pairs.Count == 0 || pairs.Any(p => !p.Contains('=')))
                            throw new ArgumentException($"{what} needs key=value pairs");
                        steps.Add((at, what, pairs.ToArray()));
                        break;
                    default: throw new ArgumentException($"unknown argument {args[i]}");
                }
            }
        }
        catch (Exception e) when (e is ArgumentException or FormatException)
        {
            Console.Error.WriteLine($"PhoneHost: {e.Message}\n{Usage}");
            return 2;
        }

        Phone phone;
        try
        {
            phone = await Phone.StartAsync(new PhoneOptions
            {
                PreferencesFile = prefs, DataDirectory = data, Answers = answers, Online = !offline, EchoLog = log,
            });
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"PhoneHost: the app did not start: {e}");
            return 1;
        }

        await using (phone)
        {
            var started = DateTime.UtcNow;
            var end = started + TimeSpan.FromSeconds(seconds);
            foreach (var step in steps.OrderBy(s => s.At))
            {
                var due = started + TimeSpan.FromSeconds(step.At);
                if (due > DateTime.UtcNow)
                    await WaitOrQuit(phone, due);
                if (phone.Quit)
                    break;
                try
                {
                    await RunStep(phone, step.Kind, step.Values);
                }
                catch (InvalidOperationException e)
                {
                    Console.WriteLine($"[Host] {step.Kind} {string.Join(" ", step.Values)}: {e.Message}");
                }
            }
            await WaitOrQuit(phone, end);
            Console.WriteLine(phone.Quit ? "Screen: (the app quit)" : phone.DescribeScreen().TrimEnd());
            await phone.StopAsync();
        }
        return 0;
    }

    private static async Task WaitOrQuit(Phone phone, DateTime until)
    {
        while (DateTime.UtcNow < until && !phone.Quit)
            await Task.Delay(TimeSpan.FromMilliseconds(Math.Min(100, Math.Max(1, (until - DateTime.UtcNow).TotalMilliseconds))));
    }

    private static Task RunStep(Phone phone, string kind, string[] values)
    {
        switch (kind)
        {
            case "--tap":
                return phone.TapAsync(values[0]);
            case "--pick":
                // Choosing an item here sets SelectedItem in code on the UI thread, without
                // opening the picker's list of choices as a tap on a phone does.
                return phone.InvokeAsync(() =>
                {
                    var picker = phone.FindAll<Picker>().FirstOrDefault(p => Item(p, values[0]) is not null)
                        ?? throw new InvalidOperationException($"no visible Picker offers \"{values[0]}\"");
                    Console.WriteLine($"[Pick] {values[0]}");
                    picker.SelectedItem = Item(picker, values[0]);
                });
            default:
                var data = values.Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => (object)p[1]);
                return kind == "--notify" ? phone.DeliverNotificationAsync(data) : phone.OpenNotificationAsync(data);
        }
    }

    /// <summary>
    /// Items are matched by ToString(), so for a Picker with an ItemDisplayBinding the text a user
    /// would see can differ from the text given to --pick. On the phone, the shown text follows the
    /// binding.
    /// </summary>
    private static object? Item(Picker picker, string text) =>
        (picker.ItemsSource?.Cast<object>() ?? picker.Items).FirstOrDefault(o => o?.ToString() == text);
}
