namespace AuLottery.Maui.Models
{
    /// <summary>
    /// The newest release of the app on the server, e.g. Version "1.2.0.0", and where to get it.
    /// </summary>
    public class App_Version
    {
        public string Version { get; set; }
        public DateTime EffectiveDateTime { get; set; }
        public string? PackageURL { get; set; }
    }
}
