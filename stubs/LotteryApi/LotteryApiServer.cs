// Stand-in for the app's results and app-info server: builds and starts the ASP.NET Core minimal
// API on loopback addresses only, and maps every address the app calls onto the store.
using System.Net;
using System.Text.Json.Serialization.Metadata;
using AULottery.NET8.Common.Models;
using AULottery.NET8.Common.Models.ActivityModel;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace LotteryApi;

public static class LotteryApiServer
{
    public const string DefaultUrl = "http://127.0.0.1:80";

    /// <summary>Loads the data file (null: data/lottery.json beside the program) and starts the
    /// server on <paramref name="url"/> (';'-separated list; port 0 picks a free port; hosts that
    /// are not loopback are replaced by 127.0.0.1). Requests are written to
    /// <paramref name="requestLog"/> when given.</summary>
    public static async Task<LotteryApiHost> StartAsync(string url = DefaultUrl, string? dataFile = null,
        TextWriter? requestLog = null, CancellationToken cancellationToken = default)
    {
        var store = LotteryStore.FromFile(dataFile);
        var endPoints = LoopbackEndPoints(url, Console.Error);

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = Array.Empty<string>(),
            ContentRootPath = AppContext.BaseDirectory,
            ApplicationName = typeof(LotteryApiServer).Assembly.GetName().Name,
        });
        builder.WebHost.UseSetting(WebHostDefaults.ServerUrlsKey, "");
        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            foreach (var endPoint in endPoints)
                kestrel.Listen(endPoint);
        });
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.PropertyNamingPolicy = null;
            o.SerializerOptions.DictionaryKeyPolicy = null;
            o.SerializerOptions.PropertyNameCaseInsensitive = true;
            // LotteryWinningInformation.CurrentWinningInfo returns the object itself: leave it out.
            o.SerializerOptions.TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    info =>
                    {
                        if (info.Type == typeof(LotteryWinningInformation))
                            foreach (var p in info.Properties.Where(p => p.Name == nameof(LotteryWinningInformation.CurrentWinningInfo)).ToList())
                                info.Properties.Remove(p);
                    },
                },
            };
        });

        var app = builder.Build();
        if (requestLog != null)
        {
            var log = TextWriter.Synchronized(requestLog);
            app.Use(async (context, next) =>
            {
                await next();
                log.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
            });
        }
        MapEndpoints(app, store);

        await app.StartAsync(cancellationToken);
        var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses;
        return new LotteryApiHost(app, store, addresses.First());
    }

    /// <summary>The endpoints to bind for a ';'-separated URL list: http only; "localhost" and
    /// non-loopback hosts become 127.0.0.1 (the latter with a warning).</summary>
    public static IReadOnlyList<IPEndPoint> LoopbackEndPoints(string urls, TextWriter? warnings = null)
    {
        var result = new List<IPEndPoint>();
        foreach (string raw in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            // Kestrel-style wildcards ("http://*:5080", "http://+:5080") are not valid Uri hosts.
            string text = raw.Replace("://*", "://0.0.0.0").Replace("://+", "://0.0.0.0");
            if (!Uri.TryCreate(text, UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttp)
                throw new ArgumentException($"Not an http URL: {raw}", nameof(urls));
            IPAddress address;
            if (uri.IsLoopback && IPAddress.TryParse(uri.Host.Trim('[', ']'), out var ip))
                address = ip;
            else if (uri.IsLoopback)
                address = IPAddress.Loopback;
            else
            {
                warnings?.WriteLine($"LotteryApi: {raw} is not a loopback address; binding 127.0.0.1:{uri.Port} instead.");
                address = IPAddress.Loopback;
            }
            result.Add(new IPEndPoint(address, uri.Port));
        }
        if (result.Count == 0)
            throw new ArgumentException("No URL given.", nameof(urls));
        return result;
    }

    /// <summary>Maps every address of the app's server onto the store.</summary>
    public static void MapEndpoints(IEndpointRouteBuilder app, LotteryStore store)
    {
        app.MapGet("/", () => Results.Text(
            "AuLottery results and app-info server stand-in. Data: " + (store.DataFile ?? "(in memory)") + "\n"));

        // ---- Results: Constants.AUUrl = base + "/api/AULottery/{0}" ----
        var au = app.MapGroup("/api/AULottery");

        au.MapPost("/GetAllLotteriesTopDraw", (AU_Search_Query? query) =>
        {
            lock (store.SyncRoot)
                return Results.Json(store.TopDraws(query?.Lottery_Companies, query?.top_draw_count ?? 0));
        });

        au.MapPost("/{game}_GetMoreRecords", (string game, string? lotteryGame, int startingPoint, int number) =>
        {
            if (lotteryGame != null && !string.Equals(lotteryGame, game, StringComparison.OrdinalIgnoreCase))
                return Results.BadRequest($"lotteryGame={lotteryGame} does not match {game}_GetMoreRecords");
            lock (store.SyncRoot)
            {
                object? draws = store.NewestDraws(game, startingPoint, number);
                return draws == null ? Results.NotFound($"Unknown game {game}") : Results.Json(draws);
            }
        });

        au.MapGet("/OzLotto_Get_Top_Draw", (int number) =>
        {
            lock (store.SyncRoot)
                return Results.Json((List<OzLotto>)store.NewestDraws("OZLOTTO", 0, number)!);
        });

        au.MapGet("/OzLotto_Get_Next_Draw", (int startingPoint, int number) =>
        {
            lock (store.SyncRoot)
                return Results.Json((List<OzLotto>)store.NewestDraws("OZLOTTO", startingPoint, number)!);
        });

        foreach (string method in new[]
                 {
                     "Get_SportsToto4D_Combination_Winning_History",
                     "Get_Damacai_Combination_Winning_History",
                     "Get_Magnum4D_Combination_Winning_History",
                 })
        {
            au.MapGet("/" + method, (string number) =>
            {
                lock (store.SyncRoot)
                    return Results.Json(store.WinningHistory(number));
            });
        }

        au.MapGet("/ClearCache", () =>
        {
            store.Reload();
            return Results.Ok();
        });

        // ---- User activities: Constants.UserActivityUrl = base + "/api/UserActivity/{0}" ----
        app.MapPost("/api/UserActivity/Insert", (List<UserActivity>? activities) =>
        {
            lock (store.SyncRoot)
                store.UserActivities.AddRange((activities ?? new()).Where(a => a != null));
            return Results.Ok();
        });

        app.MapGet("/api/UserActivity", () =>
        {
            lock (store.SyncRoot)
                return Results.Json(store.UserActivities.ToList());
        });

        // ---- App info: Constants.AppInfoUrl = base + "/api/AppInfo/{0}" ----
        app.MapGet("/api/AppInfo/Maintenance", () =>
        {
            lock (store.SyncRoot)
                return Results.Json(new
                {
                    Value = store.Maintenance.Select(m => new
                    {
                        m.AppName,
                        m.Maintenance,
                        MaintenanceStart = LocalNoZone(m.MaintenanceStart),
                        MaintenanceEnd = LocalNoZone(m.MaintenanceEnd),
                        m.Message,
                    }).ToList(),
                });
        });

        app.MapGet("/api/AppInfo/Version", (string? applicationId, string? platform) =>
        {
            lock (store.SyncRoot)
            {
                var version = store.LatestVersion(applicationId, platform);
                return version == null
                    ? Results.NotFound()
                    : Results.Json(new
                    {
                        version.Version,
                        EffectiveDateTime = LocalNoZone(version.EffectiveDateTime),
                        version.PackageURL,
                    });
            }
        });

        app.MapGet("/api/AppInfo/Announcement", (string? applicationId, string? platform) =>
        {
            lock (store.SyncRoot)
                return Results.Json(store.AnnouncementsFor(applicationId, platform).Select(a => new
                {
                    a.MsgGuid,
                    a.Title,
                    a.Title_ZH,
                    a.Message,
                    a.Message_ZH,
                    a.ShortMessage,
                    a.ShortMessage_ZH,
                    a.MessageColor,
                    a.MessageBackgroundColor,
                    a.AlwaysVisible,
                    a.MessagePriority,
                }).ToList());
        });

        app.MapPost("/api/AppInfo/AccessInfo", (AccessInfoRecord? info) =>
        {
            if (info == null)
                return Results.BadRequest("No access info in the body");
            lock (store.SyncRoot)
                store.AccessInfos.Add(info);
            return Results.Ok();
        });

        app.MapGet("/api/AppInfo/AccessInfo", () =>
        {
            lock (store.SyncRoot)
                return Results.Json(store.AccessInfos.ToList());
        });
    }

    /// <summary>A time as this machine's local time with no zone, so it is written without Z or
    /// offset and read back as a plain local time.</summary>
    private static DateTime LocalNoZone(DateTime value) =>
        DateTime.SpecifyKind(value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value, DateTimeKind.Unspecified);
}

/// <summary>A started server: its address, its store, and how to stop it.</summary>
public sealed class LotteryApiHost : IAsyncDisposable
{
    internal LotteryApiHost(WebApplication app, LotteryStore store, string baseUrl)
    {
        App = app;
        Store = store;
        BaseUrl = baseUrl.TrimEnd('/');
    }

    public WebApplication App { get; }

    /// <summary>The data the server answers from; change it freely between requests.</summary>
    public LotteryStore Store { get; }

    /// <summary>The first bound address, e.g. "http://127.0.0.1:80" (the real port when 0 was asked).</summary>
    public string BaseUrl { get; }

    /// <summary>Completes when the server is asked to stop (Ctrl+C, SIGTERM or StopAsync).</summary>
    public Task WaitForShutdownAsync(CancellationToken cancellationToken = default) =>
        App.WaitForShutdownAsync(cancellationToken);

    public async Task StopAsync(CancellationToken cancellationToken = default)
    {
        await App.StopAsync(cancellationToken);
    }

    public async ValueTask DisposeAsync()
    {
        try { await App.StopAsync(); } catch (ObjectDisposedException) { }
        await App.DisposeAsync();
    }
}
