// Stand-in for the app's results and app-info server: the store. It holds what the data file
// gave (draws per game, draw schedules, maintenance, versions, announcements), the next draws
// computed from the schedules, and what the app posted (user activities, access infos). Every
// reply of the server is computed from it; callers in the same process may read and change it.
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using AULottery.NET8.Common.Models;
using AULottery.NET8.Common.Models.ActivityModel;

namespace LotteryApi;

public sealed class LotteryStore
{
    /// <summary>The ten game ids, upper case, as in ALL_LOTTERIES and NextDraw.LotteryGame.</summary>
    public static readonly IReadOnlyList<string> GameIds = new[]
    {
        "OZLOTTO", "POWERBALL", "SATURDAYLOTTO", "MONDAYLOTTO", "WEDNESDAYLOTTO",
        "SETFORLIFE", "MILLIONAIREMEDLEY", "SUPER66", "CASH3", "LOTTOSTRIKE",
    };

    /// <summary>Display names, used as LotteryType in the winning history.</summary>
    public static readonly IReadOnlyDictionary<string, string> GameNames = new Dictionary<string, string>
    {
        ["OZLOTTO"] = "Oz Lotto", ["POWERBALL"] = "Powerball", ["SATURDAYLOTTO"] = "Saturday Lotto",
        ["MONDAYLOTTO"] = "Monday Lotto", ["WEDNESDAYLOTTO"] = "Wednesday Lotto", ["SETFORLIFE"] = "Set for Life",
        ["MILLIONAIREMEDLEY"] = "Millionaire Medley", ["SUPER66"] = "Super 66", ["CASH3"] = "Cash 3",
        ["LOTTOSTRIKE"] = "Lotto Strike",
    };

    internal static readonly JsonSerializerOptions FileJsonOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        Converters = { new JsonStringEnumConverter() },
    };

    /// <summary>The file last loaded (full path), or null for a store built in memory.</summary>
    public string? DataFile { get; private set; }

    /// <summary>Every draw of every game as the Common models, one list per game (any order;
    /// replies sort by DrawNumber). Its NEXTDRAW list is not used: see <see cref="NextDraws"/>.</summary>
    public ALL_LOTTERIES Draws { get; set; } = new();

    /// <summary>When each game draws; <see cref="ComputeNextDraws"/> turns them into NextDraws.</summary>
    public List<DrawSchedule> Schedules { get; set; } = new();

    /// <summary>The next draw of each game, served as ALL_LOTTERIES.NEXTDRAW. Computed on load and
    /// reload; remove or change entries freely.</summary>
    public List<NextDraw> NextDraws { get; set; } = new();

    public List<MaintenanceRecord> Maintenance { get; set; } = new();
    public List<VersionRecord> Versions { get; set; } = new();
    public List<AnnouncementRecord> Announcements { get; set; } = new();

    /// <summary>Posted to /api/UserActivity/Insert, in arrival order. Kept across reloads.</summary>
    public List<UserActivity> UserActivities { get; set; } = new();

    /// <summary>Posted to /api/AppInfo/AccessInfo, in arrival order. Kept across reloads.</summary>
    public List<AccessInfoRecord> AccessInfos { get; set; } = new();

    /// <summary>The server locks this while it handles a request.</summary>
    public object SyncRoot { get; } = new();

    /// <summary>The default data file: data/lottery.json beside the program.</summary>
    public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "data", "lottery.json");

    /// <summary>Finds a data file: null gives the default; a relative path is tried against the
    /// current directory, then the program's folder, then its data folder.</summary>
    public static string ResolveDataFile(string? path)
    {
        if (string.IsNullOrWhiteSpace(path))
            return DefaultDataFile;
        if (Path.IsPathRooted(path))
            return path;
        var candidates = new[]
        {
            Path.GetFullPath(path),
            Path.Combine(AppContext.BaseDirectory, path),
            Path.Combine(AppContext.BaseDirectory, "data", path),
        };
        return candidates.FirstOrDefault(File.Exists)
            ?? throw new FileNotFoundException("Data file not found; tried: " + string.Join(", ", candidates), path);
    }

    /// <summary>A store loaded from a data file (null: the default one).</summary>
    public static LotteryStore FromFile(string? path)
    {
        var store = new LotteryStore();
        store.Load(path);
        return store;
    }

    /// <summary>Replaces draws, schedules, next draws and app-info records with those of the file
    /// (null: the default one), and remembers it for <see cref="Reload"/>. Posted activities and
    /// access infos stay.</summary>
    public void Load(string? path)
    {
        string full = ResolveDataFile(path);
        var file = JsonSerializer.Deserialize<LotteryDataFile>(File.ReadAllText(full), FileJsonOptions)
                   ?? throw new InvalidDataException("Empty data file: " + full);
        if (file.Base != null)
        {
            var baseFile = JsonSerializer.Deserialize<LotteryDataFile>(File.ReadAllText(Path.Combine(Path.GetDirectoryName(full)!, file.Base)), FileJsonOptions)!;
            file.Games ??= baseFile.Games;
            file.Draws ??= baseFile.Draws;
            file.Maintenance ??= baseFile.Maintenance;
            file.Versions ??= baseFile.Versions;
            file.Announcements ??= baseFile.Announcements;
        }
        DateTime now = DateTime.Now;
        now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
        lock (SyncRoot)
        {
            DataFile = full;
            Draws = ToModels(file.Draws ?? new(), full);
            Schedules = file.Games ?? new();
            Versions = file.Versions ?? new();
            Announcements = file.Announcements ?? new();
            Maintenance = (file.Maintenance ?? new()).Select(m => new MaintenanceRecord
            {
                AppName = m.AppName,
                Maintenance = m.Maintenance,
                MaintenanceStart = Unspecified(m.MaintenanceStart ?? now.AddHours(m.StartHoursFromLoad ?? 0)),
                MaintenanceEnd = Unspecified(m.MaintenanceEnd ?? now.AddHours(m.EndHoursFromLoad ?? 0)),
                Message = m.Message,
            }).ToList();
            ComputeNextDraws();
        }
    }

    /// <summary>Turns the file's draws into the Common models, one typed list per game.</summary>
    private static ALL_LOTTERIES ToModels(Dictionary<string, List<DrawFileRecord>> fileDraws, string file)
    {
        var all = new ALL_LOTTERIES();
        foreach (var (key, records) in fileDraws)
        {
            string game = key.ToUpperInvariant();
            var listProperty = typeof(ALL_LOTTERIES).GetProperty(game);
            if (!GameIds.Contains(game) || listProperty == null)
                throw new InvalidDataException($"{file}: unknown game {key}");
            var list = (System.Collections.IList)listProperty.GetValue(all)!;
            Type model = listProperty.PropertyType.GetGenericArguments()[0];
            foreach (var record in records ?? new())
            {
                var draw = (LottoBase)Activator.CreateInstance(model)!;
                draw.ID = record.DrawNumber;
                draw.DrawNumber = record.DrawNumber;
                draw.DrawDate = record.DrawDate;
                void Set(string name, object? value)
                {
                    var property = model.GetProperty(name)
                        ?? throw new InvalidDataException($"{file}: {game} draw {record.DrawNumber}: {model.Name} has no {name}");
                    property.SetValue(draw, value);
                }
                for (int i = 0; i < record.Numbers.Count; i++)
                    Set("WinningNumber" + (i + 1), record.Numbers[i]);
                for (int i = 0; i < (record.Supplementary?.Count ?? 0); i++)
                    Set("SupplementaryNumber" + (i + 1), record.Supplementary![i]);
                if (record.Powerball != null)
                    Set("PowerballNumber", record.Powerball);
                for (int i = 0; i < record.Divisions.Count; i++)
                {
                    decimal[] division = record.Divisions[i];
                    if (division.Length != 2)
                        throw new InvalidDataException($"{file}: {game} draw {record.DrawNumber}: division {i + 1} is not [winners, prize]");
                    Set($"Division_{i + 1}_Winners", (int?)(int)division[0]);
                    Set($"Division_{i + 1}_PrizeAmount", (decimal?)division[1]);
                }
                list.Add(draw);
            }
        }
        return all;
    }

    /// <summary>Loads the remembered data file again (ClearCache). A store built in memory only
    /// recomputes its next draws.</summary>
    public void Reload()
    {
        if (DataFile != null)
            Load(DataFile);
        else
            lock (SyncRoot) ComputeNextDraws();
    }

    /// <summary>Sets NextDraws from the schedules: for each game, the first draw time after
    /// <paramref name="utcNow"/> (default now), number = newest DrawNumber + 1, the schedule's
    /// prize text.</summary>
    public void ComputeNextDraws(DateTime? utcNow = null)
    {
        DateTime now = utcNow ?? DateTime.UtcNow;
        lock (SyncRoot)
        {
            NextDraws = Schedules
                .Where(s => !string.IsNullOrWhiteSpace(s.Game))
                .Select(s =>
                {
                    string game = s.Game.ToUpperInvariant();
                    var draws = DrawsOf(game).ToList();
                    return new NextDraw
                    {
                        LotteryGame = game,
                        NextDrawNumber = draws.Count == 0 ? null : draws.Max(d => d.DrawNumber) + 1,
                        NextDrawDateTimeUTC = NextOccurrenceUtc(s, now),
                        PrizeAmount = s.NextPrizeAmount,
                    };
                })
                .ToList();
        }
    }

    /// <summary>The first time strictly after utcNow that falls on the schedule's weekday and local
    /// time, in UTC (Kind Utc).</summary>
    public static DateTime NextOccurrenceUtc(DrawSchedule schedule, DateTime utcNow)
    {
        TimeSpan offset = TimeSpan.FromHours(schedule.UtcOffsetHours);
        TimeSpan time = TimeSpan.Parse(schedule.DrawTime, CultureInfo.InvariantCulture);
        DateTime localNow = DateTime.SpecifyKind(utcNow, DateTimeKind.Unspecified) + offset;
        int days = ((int)schedule.DrawDay - (int)localNow.DayOfWeek + 7) % 7;
        DateTime local = localNow.Date.AddDays(days) + time;
        if (local <= localNow)
            local = local.AddDays(7);
        return DateTime.SpecifyKind(local - offset, DateTimeKind.Utc);
    }

    /// <summary>The draws of a game (upper-case id, any case accepted); empty for an unknown game.</summary>
    public IEnumerable<LottoBase> DrawsOf(string game) =>
        (DrawList(game) as IEnumerable<LottoBase>) ?? Enumerable.Empty<LottoBase>();

    private System.Collections.IList? DrawList(string game)
    {
        if (string.IsNullOrWhiteSpace(game) || !GameIds.Contains(game.ToUpperInvariant()))
            return null;
        return typeof(ALL_LOTTERIES).GetProperty(game.ToUpperInvariant())!.GetValue(Draws) as System.Collections.IList;
    }

    public static bool IsGame(string? game) => game != null && GameIds.Contains(game.ToUpperInvariant());

    /// <summary>The draws of a game, newest DrawNumber first, skipping <paramref name="skip"/> and
    /// taking <paramref name="take"/>, as a list of the game's model type (List&lt;OzLotto&gt; ...).
    /// Null for an unknown game.</summary>
    public object? NewestDraws(string game, int skip, int take)
    {
        skip = Math.Max(0, skip);
        take = Math.Max(0, take);
        return game.ToUpperInvariant() switch
        {
            "OZLOTTO" => Newest(Draws.OZLOTTO, skip, take),
            "POWERBALL" => Newest(Draws.POWERBALL, skip, take),
            "SATURDAYLOTTO" => Newest(Draws.SATURDAYLOTTO, skip, take),
            "MONDAYLOTTO" => Newest(Draws.MONDAYLOTTO, skip, take),
            "WEDNESDAYLOTTO" => Newest(Draws.WEDNESDAYLOTTO, skip, take),
            "SETFORLIFE" => Newest(Draws.SETFORLIFE, skip, take),
            "MILLIONAIREMEDLEY" => Newest(Draws.MILLIONAIREMEDLEY, skip, take),
            "SUPER66" => Newest(Draws.SUPER66, skip, take),
            "CASH3" => Newest(Draws.CASH3, skip, take),
            "LOTTOSTRIKE" => Newest(Draws.LOTTOSTRIKE, skip, take),
            _ => null,
        };
    }

    private static List<T> Newest<T>(List<T>? draws, int skip, int take) where T : LottoBase =>
        (draws ?? new List<T>()).OrderByDescending(d => d.DrawNumber).Skip(skip).Take(take).ToList();

    /// <summary>The reply to GetAllLotteriesTopDraw: the newest <paramref name="count"/> draws of
    /// each requested game (names in any case), empty lists for the others, and every next draw.</summary>
    public ALL_LOTTERIES TopDraws(IEnumerable<string>? games, int count)
    {
        var wanted = new HashSet<string>((games ?? Enumerable.Empty<string>())
            .Where(g => g != null).Select(g => g.Trim().ToUpperInvariant()));
        List<T> Top<T>(string game, List<T>? draws) where T : LottoBase =>
            wanted.Contains(game) ? Newest(draws, 0, count) : new List<T>();
        return new ALL_LOTTERIES
        {
            OZLOTTO = Top("OZLOTTO", Draws.OZLOTTO),
            POWERBALL = Top("POWERBALL", Draws.POWERBALL),
            SATURDAYLOTTO = Top("SATURDAYLOTTO", Draws.SATURDAYLOTTO),
            MONDAYLOTTO = Top("MONDAYLOTTO", Draws.MONDAYLOTTO),
            WEDNESDAYLOTTO = Top("WEDNESDAYLOTTO", Draws.WEDNESDAYLOTTO),
            SETFORLIFE = Top("SETFORLIFE", Draws.SETFORLIFE),
            MILLIONAIREMEDLEY = Top("MILLIONAIREMEDLEY", Draws.MILLIONAIREMEDLEY),
            SUPER66 = Top("SUPER66", Draws.SUPER66),
            CASH3 = Top("CASH3", Draws.CASH3),
            LOTTOSTRIKE = Top("LOTTOSTRIKE", Draws.LOTTOSTRIKE),
            NEXTDRAW = NextDraws.ToList(),
        };
    }

    /// <summary>The winning numbers of a draw (WinningNumber1..8 that are set), in order.</summary>
    public static List<string> WinningNumbers(LottoBase draw) =>
        Enumerable.Range(1, 8)
            .Select(i => draw.GetType().GetProperty("WinningNumber" + i, BindingFlags.Public | BindingFlags.Instance))
            .Where(p => p != null)
            .Select(p => p!.GetValue(draw) as string)
            .Where(v => !string.IsNullOrWhiteSpace(v))
            .Select(v => v!.Trim())
            .ToList();

    /// <summary>Every draw of any game whose winning numbers contain <paramref name="number"/>
    /// (compared as integers when both are numbers, so "7" matches "07"), newest date first.</summary>
    public List<LotteryWinningInformation> WinningHistory(string number)
    {
        string wanted = number.Trim();
        bool Same(string n) =>
            int.TryParse(n, NumberStyles.Integer, CultureInfo.InvariantCulture, out int a) &&
            int.TryParse(wanted, NumberStyles.Integer, CultureInfo.InvariantCulture, out int b)
                ? a == b
                : string.Equals(n, wanted, StringComparison.Ordinal);

        var result = new List<LotteryWinningInformation>();
        foreach (string game in GameIds)
        {
            foreach (LottoBase draw in DrawsOf(game))
            {
                List<string> numbers = WinningNumbers(draw);
                if (!numbers.Any(Same))
                    continue;
                result.Add(new LotteryWinningInformation
                {
                    ID = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(game + ":" + draw.DrawNumber))),
                    Company = game,
                    LotteryType = GameNames[game],
                    DrawNo = draw.DrawNumber.ToString(CultureInfo.InvariantCulture),
                    DrawDate = draw.DrawDate,
                    Number = wanted,
                    WinningNumber = string.Join(" ", numbers),
                });
            }
        }
        return result
            .OrderByDescending(r => r.DrawDate)
            .ThenBy(r => GameIds.ToList().IndexOf(r.Company!))
            .ThenByDescending(r => int.Parse(r.DrawNo!, CultureInfo.InvariantCulture))
            .ToList();
    }

    /// <summary>The highest version record for the application id and platform (case-insensitive),
    /// or null.</summary>
    public VersionRecord? LatestVersion(string? applicationId, string? platform) =>
        Versions
            .Where(v => string.Equals(v.ApplicationId, applicationId, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(v.Platform, platform, StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(v => System.Version.TryParse(v.Version, out var parsed) ? parsed : new Version(0, 0))
            .FirstOrDefault();

    /// <summary>The announcements for the application id and platform (case-insensitive), in
    /// stored order.</summary>
    public List<AnnouncementRecord> AnnouncementsFor(string? applicationId, string? platform) =>
        Announcements
            .Where(a => string.Equals(a.ApplicationId, applicationId, StringComparison.OrdinalIgnoreCase)
                        && a.Platforms.Any(p => string.Equals(p, platform, StringComparison.OrdinalIgnoreCase)))
            .ToList();

    private static DateTime Unspecified(DateTime value) =>
        value.Kind == DateTimeKind.Utc ? DateTime.SpecifyKind(value.ToLocalTime(), DateTimeKind.Unspecified)
                                       : DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
}
