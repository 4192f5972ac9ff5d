// Stand-in for the phone/host: the phone's preference storage (Preferences and VersionTracking), kept in a JSON file.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace PhoneHost;

/// <summary>
/// The preferences of the app, one JSON object in a file: <c>{"SelectedRegion": "Victoria",
/// "FirstLaunchSetupCompleted": true, ...}</c>. Strings, booleans and numbers are stored as JSON
/// values, dates as round-trip ("o") strings. Values under a shared name go in a nested object
/// under "@" + that name. The version history of <see cref="HostVersionTracking"/> is kept under
/// <see cref="VersionsKey"/> and <see cref="BuildsKey"/> (arrays of strings): a file without them
/// is a first launch. Every change is written to the file at once.
/// </summary>
public sealed class PreferencesStore : IPreferences
{
    public const string VersionsKey = "VersionTracking.Versions";
    public const string BuildsKey = "VersionTracking.Builds";

    private static readonly JsonSerializerOptions Written = new()
    {
        WriteIndented = true,
        Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    private readonly object _gate = new();
    private readonly JsonObject _root;

    public PreferencesStore(string path)
    {
        Path = System.IO.Path.GetFullPath(path);
        Existed = File.Exists(Path);
        _root = Existed && new FileInfo(Path).Length > 0
            ? JsonNode.Parse(File.ReadAllText(Path)) as JsonObject ?? throw new InvalidDataException($"{Path}: not a JSON object")
            : new JsonObject();
    }

    public string Path { get; }

    /// <summary>Whether the file was there when the phone started.</summary>
    public bool Existed { get; }

    /// <summary>
    /// Writes a preferences file, e.g. for a later start: the values, and (when
    /// <paramref name="launchedBefore"/>) a record that the given app version has run before.
    /// </summary>
    public static void WriteFile(string path, IReadOnlyDictionary<string, object?> values, bool launchedBefore = true, string version = "1.0.0", string build = "1")
    {
        var root = new JsonObject();
        foreach (var (key, value) in values)
            root[key] = ToNode(value);
        if (launchedBefore)
        {
            root[VersionsKey] = new JsonArray(version);
            root[BuildsKey] = new JsonArray(build);
        }
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path))!);
        File.WriteAllText(path, root.ToJsonString(Written));
    }

    /// <summary>A copy of the stored values (default shared name), as JSON text.</summary>
    public string Snapshot()
    {
        lock (_gate)
            return _root.ToJsonString(Written);
    }

    public bool ContainsKey(string key, string? sharedName = null)
    {
        lock (_gate)
            return Section(sharedName, false)?.ContainsKey(key) == true;
    }

    public void Remove(string key, string? sharedName = null)
    {
        lock (_gate)
        {
            if (Section(sharedName, false)?.Remove(key) == true)
                Save();
        }
    }

    public void Clear(string? sharedName = null)
    {
        lock (_gate)
        {
            var section = Section(sharedName, false);
            if (section is null)
                return;
            if (sharedName is null)
            {
                // The version history belongs to VersionTracking, not to the app's preferences.
                foreach (var key in section.Select(p => p.Key).Where(k => !k.StartsWith('@') && k != VersionsKey && k != BuildsKey).ToList())
                    section.Remove(key);
            }
            else
                section.Clear();
            Save();
        }
    }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        ArgumentNullException.ThrowIfNull(key);
        lock (_gate)
        {
            var section = Section(sharedName, true)!;
            if (value is null)
                section.Remove(key);   // as on Android: setting null removes the key
            else
                section[key] = ToNode(value);
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        ArgumentNullException.ThrowIfNull(key);
        lock (_gate)
        {
            var node = Section(sharedName, false)?[key];
            if (node is null)
                return defaultValue;
            try
            {
                return FromNode<T>(node, defaultValue);
            }
            catch (Exception e) when (e is FormatException or InvalidOperationException or InvalidCastException or OverflowException)
            {
                return defaultValue;
            }
        }
    }

    internal IReadOnlyList<string> GetList(string key)
    {
        lock (_gate)
            return _root[key] is JsonArray array ? array.Select(n => n?.ToString() ?? "").ToList() : Array.Empty<string>();
    }

    internal void SetList(string key, IEnumerable<string> values)
    {
        lock (_gate)
        {
            _root[key] = new JsonArray(values.Select(v => (JsonNode?)JsonValue.Create(v)).ToArray());
            Save();
        }
    }

    private JsonObject? Section(string? sharedName, bool create)
    {
        if (string.IsNullOrEmpty(sharedName))
            return _root;
        var name = "@" + sharedName;
        if (_root[name] is JsonObject section)
            return section;
        if (!create)
            return null;
        section = new JsonObject();
        _root[name] = section;
        return section;
    }

    private void Save()
    {
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path)!);
        var temp = Path + ".tmp";
        File.WriteAllText(temp, _root.ToJsonString(Written));
        File.Move(temp, Path, overwrite: true);
    }

    private static JsonNode? ToNode(object? value) => value switch
    {
        null => null,
        DateTime d => JsonValue.Create(d.ToString("o", CultureInfo.InvariantCulture)),
        DateTimeOffset d => JsonValue.Create(d.ToString("o", CultureInfo.InvariantCulture)),
        string s => JsonValue.Create(s),
        bool b => JsonValue.Create(b),
        int i => JsonValue.Create(i),
        long l => JsonValue.Create(l),
        float f => JsonValue.Create(f),
        double d => JsonValue.Create(d),
        _ => throw new NotSupportedException($"Preferences do not store values of type {value.GetType()}"),
    };

    private static T FromNode<T>(JsonNode node, T defaultValue)
    {
        var value = node as JsonValue ?? throw new InvalidCastException();
        object result;
        var type = typeof(T);
        if (type == typeof(string))
            result = value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
        else if (type == typeof(bool))
            result = value.GetValueKind() switch
            {
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                JsonValueKind.String => bool.Parse(value.GetValue<string>()),
                _ => throw new InvalidCastException(),
            };
        else if (type == typeof(DateTime))
            result = DateTime.Parse(value.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        else if (type == typeof(DateTimeOffset))
            result = DateTimeOffset.Parse(value.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        else if (type == typeof(int) || type == typeof(long) || type == typeof(float) || type == typeof(double))
        {
            var number = value.GetValueKind() == JsonValueKind.String
                ? double.Parse(value.GetValue<string>(), CultureInfo.InvariantCulture)
                : double.Parse(value.ToJsonString(), CultureInfo.InvariantCulture);
            result = Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
        }
        else
            return defaultValue;
        return (T)result;
    }
}

/// <summary>
/// VersionTracking over the same store, as the phone's own does: the first launch ever is a
/// store with no version history; each start adds the running version and build to it.
/// </summary>
public sealed class HostVersionTracking : IVersionTracking
{
    private readonly List<string> _versions;
    private readonly List<string> _builds;

    public HostVersionTracking(PreferencesStore store, string version, string build)
    {
        CurrentVersion = version;
        CurrentBuild = build;
        _versions = store.GetList(PreferencesStore.VersionsKey).ToList();
        _builds = store.GetList(PreferencesStore.BuildsKey).ToList();
        IsFirstLaunchEver = _versions.Count == 0 || _builds.Count == 0;
        IsFirstLaunchForCurrentVersion = !_versions.Contains(version);
        IsFirstLaunchForCurrentBuild = !_builds.Contains(build);
        if (IsFirstLaunchForCurrentVersion)
            _versions.Add(version);
        if (IsFirstLaunchForCurrentBuild)
            _builds.Add(build);
        PreviousVersion = _versions.Count >= 2 ? _versions[^2] : null;
        PreviousBuild = _builds.Count >= 2 ? _builds[^2] : null;
        store.SetList(PreferencesStore.VersionsKey, _versions);
        store.SetList(PreferencesStore.BuildsKey, _builds);
    }

    public bool IsFirstLaunchEver { get; }
    public bool IsFirstLaunchForCurrentVersion { get; }
    public bool IsFirstLaunchForCurrentBuild { get; }
    public string CurrentVersion { get; }
    public string CurrentBuild { get; }
    public string? PreviousVersion { get; }
    public string? PreviousBuild { get; }
    public string? FirstInstalledVersion => _versions.FirstOrDefault();
    public string? FirstInstalledBuild => _builds.FirstOrDefault();
    public IReadOnlyList<string> VersionHistory => _versions;
    public IReadOnlyList<string> BuildHistory => _builds;

    public void Track() { }

    public bool IsFirstLaunchForVersion(string version) => CurrentVersion == version && IsFirstLaunchForCurrentVersion;

    public bool IsFirstLaunchForBuild(string build) => CurrentBuild == build && IsFirstLaunchForCurrentBuild;
}
