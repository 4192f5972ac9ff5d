namespace AuLottery.Maui.Models
{
    /// <summary>
    /// What the app reports about the device and its settings each time it starts.
    /// </summary>
    public class App_Access_Info
    {
        public string DeviceID { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string Device { get; set; }
        public string Manufacturer { get; set; }
        public string DeviceName { get; set; }
        public string Version { get; set; }
        public string Platform { get; set; }
        public string Idiom { get; set; }
        public string DeviceType { get; set; }
        public string Settings { get; set; }
        public string DeviceToken { get; set; }
        public string? IP { get; set; }
        public DateTime AccessDateTime { get; set; }
    }
}
