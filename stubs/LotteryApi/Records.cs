// Stand-in for the app's results and app-info server: the records it keeps besides the Common
// game models (draw schedules, maintenance, versions, announcements, access infos) and the shape
// of its data file.
using AULottery.NET8.Common.Models;

namespace LotteryApi;

/// <summary>When a game draws: its weekday and local time at a fixed UTC offset, and the prize
/// text shown for its next draw.</summary>
public sealed class DrawSchedule
{
    /// <summary>Upper-case game id, e.g. "OZLOTTO".</summary>
    public string Game { get; set; } = "";
    public DayOfWeek DrawDay { get; set; }
    /// <summary>Local draw time, "HH:mm" or "HH:mm:ss".</summary>
    public string DrawTime { get; set; } = "20:30";
    /// <summary>Offset of the draw's local time from UTC (10 = Australian Eastern Standard Time).</summary>
    public double UtcOffsetHours { get; set; } = 10;
    /// <summary>Display text of the next draw's prize, e.g. "$30 Million".</summary>
    public string NextPrizeAmount { get; set; } = "";
}

/// <summary>One maintenance record as served by GET /api/AppInfo/Maintenance (times are local
/// times of this machine, written without a zone).</summary>
public sealed class MaintenanceRecord
{
    public string AppName { get; set; } = "";
    public bool Maintenance { get; set; }
    public DateTime MaintenanceStart { get; set; }
    public DateTime MaintenanceEnd { get; set; }
    public string? Message { get; set; }
}

/// <summary>A maintenance record in the data file: absolute local times, or hours relative to
/// the moment the file is loaded (used when the absolute time is absent).</summary>
public sealed class MaintenanceFileRecord
{
    public string AppName { get; set; } = "";
    public bool Maintenance { get; set; }
    public DateTime? MaintenanceStart { get; set; }
    public DateTime? MaintenanceEnd { get; set; }
    public double? StartHoursFromLoad { get; set; }
    public double? EndHoursFromLoad { get; set; }
    public string? Message { get; set; }
}

/// <summary>A released version of an application on one platform.</summary>
public sealed class VersionRecord
{
    public string ApplicationId { get; set; } = "";
    public string Platform { get; set; } = "";
    public string Version { get; set; } = "1.0.0.0";
    /// <summary>Local time from which the version counts.</summary>
    public DateTime EffectiveDateTime { get; set; }
    public string? PackageURL { get; set; }
}

/// <summary>An announcement for an application on the platforms listed.</summary>
public sealed class AnnouncementRecord
{
    public string ApplicationId { get; set; } = "";
    public List<string> Platforms { get; set; } = new();
    public Guid MsgGuid { get; set; }
    public string? Title { get; set; }
    public string? Title_ZH { get; set; }
    public string? Message { get; set; }
    public string? Message_ZH { get; set; }
    public string? ShortMessage { get; set; }
    public string? ShortMessage_ZH { get; set; }
    /// <summary>Colour name or #hex.</summary>
    public string? MessageColor { get; set; }
    public string? MessageBackgroundColor { get; set; }
    public bool AlwaysVisible { get; set; }
    public int MessagePriority { get; set; }
}

/// <summary>What the app posts to /api/AppInfo/AccessInfo.</summary>
public sealed class AccessInfoRecord
{
    public string? DeviceID { get; set; }
    public string? AppName { get; set; }
    public string? AppVersion { get; set; }
    public string? Device { get; set; }
    public string? Manufacturer { get; set; }
    public string? DeviceName { get; set; }
    public string? Version { get; set; }
    public string? Platform { get; set; }
    public string? Idiom { get; set; }
    public string? DeviceType { get; set; }
    public string? Settings { get; set; }
    public string? DeviceToken { get; set; }
    public string? IP { get; set; }
    public DateTime AccessDateTime { get; set; }
}

/// <summary>One past draw in the data file, mapped onto the game's Common model at load:
/// Numbers to WinningNumber1.., Supplementary to SupplementaryNumber1.., Powerball to
/// PowerballNumber, Divisions[i] = [winners, prize amount] to Division_{i+1}_Winners/PrizeAmount.</summary>
public sealed class DrawFileRecord
{
    public int DrawNumber { get; set; }
    public DateOnly? DrawDate { get; set; }
    public List<string> Numbers { get; set; } = new();
    public List<string>? Supplementary { get; set; }
    public string? Powerball { get; set; }
    public List<decimal[]> Divisions { get; set; } = new();
}

/// <summary>The data file: schedules, the past draws per game (keyed by upper-case game id), and
/// the app-info records.</summary>
public sealed class LotteryDataFile
{
    /// <summary>Another data file, beside this one, whose sections fill those this file leaves out.</summary>
    public string? Base { get; set; }
    public List<DrawSchedule>? Games { get; set; }
    public Dictionary<string, List<DrawFileRecord>>? Draws { get; set; }
    public List<MaintenanceFileRecord>? Maintenance { get; set; }
    public List<VersionRecord>? Versions { get; set; }
    public List<AnnouncementRecord>? Announcements { get; set; }
}
