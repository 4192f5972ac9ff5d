// Stand-in for the phone/host: the device services (MAUI Essentials) that a phone supplies and the app calls.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Net;
using NetworkAccess = Microsoft.Maui.Networking.NetworkAccess;
using System.Reflection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace PhoneHost;

/// <summary>An Android phone.</summary>
internal sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "Pixel 7";
    public string Manufacturer => "Google";
    public string Name => "Pixel 7";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Physical;
}

/// <summary>A 1080 x 2400 portrait screen.</summary>
internal sealed class HostDeviceDisplay : IDeviceDisplay
{
    public bool KeepScreenOn { get; set; }
    public DisplayInfo MainDisplayInfo => new(1080, 2400, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
#pragma warning disable CS0067 // the screen never turns
    public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged;
#pragma warning restore CS0067
}

/// <summary>The installed app: name, package and the version of the app's assembly.</summary>
internal sealed class HostAppInfo : IAppInfo
{
    public HostAppInfo(Assembly appAssembly)
    {
        Version = appAssembly.GetName().Version ?? new Version(1, 0, 0, 0);
        var informational = appAssembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        VersionString = informational?.Split('+')[0] is { Length: > 0 } display ? display : Version.ToString(3);
    }

    public string PackageName => "com.peldezo.aulottery";
    public string Name => "AuLottery";
    public string VersionString { get; }
    public Version Version { get; }
    public string BuildString => "1";
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    public void ShowSettingsUI() => Console.WriteLine("[Settings] app settings opened");
}

/// <summary>
/// The network: Internet unless taken away. Taking it away also makes the app's HTTP requests
/// fail, through a default proxy that refuses every connection.
/// </summary>
internal sealed class HostConnectivity : IConnectivity
{
    private static readonly IWebProxy OriginalProxy;
    private NetworkAccess _access = NetworkAccess.Internet;

    // Read before the first change: a field initializer alone may run only when the field is
    // first read, which is after the network was taken away.
    static HostConnectivity() => OriginalProxy = HttpClient.DefaultProxy;

    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

    public IEnumerable<ConnectionProfile> ConnectionProfiles =>
        _access == NetworkAccess.Internet ? new[] { ConnectionProfile.WiFi } : Array.Empty<ConnectionProfile>();

    public NetworkAccess NetworkAccess
    {
        get => _access;
        set
        {
            if (_access == value)
                return;
            _access = value;
            HttpClient.DefaultProxy = value == NetworkAccess.Internet ? OriginalProxy : new NoNetworkProxy();
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(value, ConnectionProfiles));
        }
    }

    internal static void RestoreNetwork() => HttpClient.DefaultProxy = OriginalProxy;

    /// <summary>Sends every request to a closed local port, so it fails at once.</summary>
    private sealed class NoNetworkProxy : IWebProxy
    {
        public ICredentials? Credentials { get; set; }
        public Uri GetProxy(Uri destination) => new("http://127.0.0.1:9");
        public bool IsBypassed(Uri host) => false;
    }
}

/// <summary>What the phone shows outside the app: browser, share sheet, mail and the vibrator.</summary>
internal sealed class HostOutsideApps : IBrowser, IShare, IEmail, IVibration
{
    private readonly Phone _phone;

    public HostOutsideApps(Phone phone) => _phone = phone;

    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        Console.WriteLine($"[Browser] {uri}");
        _phone.Record(_phone.BrowsedList, uri.ToString());
        return Task.FromResult(true);
    }

    public Task RequestAsync(ShareTextRequest request)
    {
        Console.WriteLine($"[Share] {request.Title} {request.Text ?? request.Uri}");
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareFileRequest request)
    {
        var file = request.File?.FullPath ?? "";
        Console.WriteLine($"[Share] {request.Title} {file}");
        _phone.Record(_phone.SharedList, file);
        return Task.CompletedTask;
    }

    public Task RequestAsync(ShareMultipleFilesRequest request)
    {
        foreach (var file in request.Files ?? new List<ShareFile>())
            RequestAsync(new ShareFileRequest(request.Title ?? "", file));
        return Task.CompletedTask;
    }

    public bool IsComposeSupported => true;

    public Task ComposeAsync(EmailMessage? message)
    {
        var to = string.Join(", ", message?.To ?? new List<string>());
        Console.WriteLine($"[Email] {to} {message?.Subject}");
        _phone.Record(_phone.EmailList, $"{to} {message?.Subject}");
        return Task.CompletedTask;
    }

    public bool IsSupported => true;

    public void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));

    public void Vibrate(TimeSpan duration) => Console.WriteLine($"[Vibration] {(int)duration.TotalMilliseconds}");

    public void Cancel() { }
}

/// <summary>
/// The app's folders (under the phone's data folder) and its packaged files, which the app's
/// build copies to Raw/ beside the app's assembly.
/// </summary>
internal sealed class HostFileSystem : IFileSystem
{
    private readonly string _packageFolder;

    public HostFileSystem(string dataDirectory, Assembly appAssembly)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(dataDirectory, "files")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(dataDirectory, "cache")).FullName;
        _packageFolder = Path.Combine(Path.GetDirectoryName(appAssembly.Location) ?? AppContext.BaseDirectory, "Raw");
    }

    public string CacheDirectory { get; }

    public string AppDataDirectory { get; }

    public Task<Stream> OpenAppPackageFileAsync(string filename)
    {
        var path = PackagePath(filename);
        if (!File.Exists(path))
            throw new FileNotFoundException($"No packaged file {filename}", filename);
        return Task.FromResult<Stream>(File.OpenRead(path));
    }

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));

    private string PackagePath(string filename) =>
        Path.Combine(_packageFolder, filename.Replace('\\', '/').TrimStart('/'));
}

/// <summary>Screenshots of the window or a view: a blank white picture of the screen's size.</summary>
internal sealed class HostScreenshot : IScreenshot
{
    public bool IsCaptureSupported => true;

    public Task<IScreenshotResult> CaptureAsync() => Task.FromResult<IScreenshotResult>(new BlankScreenshot(360, 800));

    /// <summary>The view capture a phone's handlers answer ("Microsoft.Maui.ViewCapture").</summary>
    public static Task<IScreenshotResult> CaptureView(object platformView) =>
        Task.FromResult<IScreenshotResult>(new BlankScreenshot(360, 640));
}

/// <summary>A white picture; written as PNG (also when JPEG is asked for: there is no encoder here).</summary>
internal sealed class BlankScreenshot : IScreenshotResult
{
    public BlankScreenshot(int width, int height)
    {
        Width = width;
        Height = height;
    }

    public int Width { get; }

    public int Height { get; }

    public Task<Stream> OpenReadAsync(ScreenshotFormat format = ScreenshotFormat.Png, int quality = 100) =>
        Task.FromResult<Stream>(new MemoryStream(Png(Width, Height)));

    public async Task CopyToAsync(Stream destination, ScreenshotFormat format = ScreenshotFormat.Png, int quality = 100)
    {
        var bytes = Png(Width, Height);
        await destination.WriteAsync(bytes);
    }

    internal static byte[] Png(int width, int height)
    {
        var raw = new byte[height * (1 + width * 3)];
        for (int y = 0; y < height; y++)
            Array.Fill(raw, (byte)0xFF, y * (1 + width * 3) + 1, width * 3);   // filter byte 0, then white pixels
        using var compressed = new MemoryStream();
        using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
            zlib.Write(raw);

        using var png = new MemoryStream();
        png.Write([0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A]);
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;   // bit depth
        header[9] = 2;   // colour type: RGB
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", compressed.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    private static void Chunk(Stream png, string type, byte[] data)
    {
        Span<byte> length = stackalloc byte[4];
        BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
        png.Write(length);
        var typed = new byte[4 + data.Length];
        System.Text.Encoding.ASCII.GetBytes(type, typed);
        data.CopyTo(typed, 4);
        png.Write(typed);
        Span<byte> crc = stackalloc byte[4];
        BinaryPrimitives.WriteUInt32BigEndian(crc, Crc32(typed));
        png.Write(crc);
    }

    private static uint Crc32(byte[] data)
    {
        uint crc = 0xFFFFFFFF;
        foreach (var b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        return ~crc;
    }
}

/// <summary>Font sizes for the named sizes (FontSize="Medium"), as on an Android phone.</summary>
internal sealed class HostFontNamedSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small => 14,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body => 16,
        NamedSize.Caption => 12,
        NamedSize.Header => 96,
        NamedSize.Title => 24,
        NamedSize.Subtitle => 16,
        _ => 14,
    };
}
