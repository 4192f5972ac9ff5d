namespace AuLottery.Maui
{
    public static class Constants
    {
        /// <summary>
        /// The results and app-info server. AULOTTERY_API_URL overrides the default, which is the
        /// server stand-in on this machine. DataService drops the port of most addresses, so the
        /// server must listen on the scheme's default port.
        /// </summary>
        public static readonly string ApiBaseUrl = (Environment.GetEnvironmentVariable("AULOTTERY_API_URL") ?? "http://127.0.0.1").TrimEnd('/');

        /// <summary>
        /// Address formats: {0} is the method, e.g. "GetAllLotteriesTopDraw".
        /// </summary>
        public static readonly string AUUrl = ApiBaseUrl + "/api/AULottery/{0}";
        public static readonly string UserActivityUrl = ApiBaseUrl + "/api/UserActivity/{0}";
        public static readonly string AppInfoUrl = ApiBaseUrl + "/api/AppInfo/{0}";

        public static readonly string APIKey = Environment.GetEnvironmentVariable("AULOTTERY_API_KEY") ?? string.Empty;

        public static string Platform => DeviceInfo.Platform.ToString();

        public const bool ShowAds = true;

        public const double REGULAR_FONT_SIZE = 15;
        public const double MEDIUM_FONT_SIZE = 20;
        public const double LARGE_FONT_SIZE = 25;

        /// <summary>
        /// Where shared screenshots are written.
        /// </summary>
        public static string ImageRootPath => Path.Combine(FileSystem.CacheDirectory, "images");
    }

    public static class Ads_Constants
    {
        public const string MAIN_Banner = "MAIN_Banner";
    }

    /// <summary>
    /// Preference keys that are written by name rather than through PreferencesConstants.
    /// </summary>
    public enum Preferences_Constants
    {
        UpdateControl,
    }
}
