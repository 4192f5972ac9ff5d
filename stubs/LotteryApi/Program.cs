// Stand-in for the app's results and app-info server: the command line.
//   dotnet run --project stubs/LotteryApi [-- --urls http://127.0.0.1:80] [--data FILE]
namespace LotteryApi;

public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        string url = LotteryApiServer.DefaultUrl;
        string? data = null;
        for (int i = 0; i < args.Length; i++)
        {
            string arg = args[i];
            string? Value(string name)
            {
                if (arg.StartsWith(name + "=", StringComparison.Ordinal))
                    return arg[(name.Length + 1)..];
                if (arg == name && i + 1 < args.Length)
                    return args[++i];
                return null;
            }
            if (arg is "-h" or "--help")
            {
                Console.WriteLine("LotteryApi: stand-in for the AuLottery results and app-info server (loopback only).");
                Console.WriteLine("  --urls URL[;URL]  default " + LotteryApiServer.DefaultUrl + " (non-loopback hosts are bound as 127.0.0.1)");
                Console.WriteLine("  --data FILE       default data/lottery.json beside the program; also data/maintenance.json, data/newversion.json");
                return 0;
            }
            if (arg.StartsWith("--urls", StringComparison.Ordinal))
                url = Value("--urls") ?? throw new ArgumentException("--urls needs a value");
            else if (arg.StartsWith("--data", StringComparison.Ordinal))
                data = Value("--data") ?? throw new ArgumentException("--data needs a value");
            else
            {
                Console.Error.WriteLine($"LotteryApi: unknown argument {arg} (see --help)");
                return 2;
            }
        }

        LotteryApiHost host;
        try
        {
            host = await LotteryApiServer.StartAsync(url, data, Console.Out);
        }
        catch (Exception e) when (e is ArgumentException or FileNotFoundException or InvalidDataException or System.Text.Json.JsonException or IOException)
        {
            Console.Error.WriteLine("LotteryApi: " + e.Message);
            return 2;
        }
        await using var _ = host;
        Console.WriteLine($"LotteryApi listening on {string.Join(", ", host.App.Urls)}");
        Console.WriteLine($"LotteryApi data: {host.Store.DataFile}");
        await host.WaitForShutdownAsync();
        return 0;
    }
}
