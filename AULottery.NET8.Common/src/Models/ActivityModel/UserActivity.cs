using System;

namespace AULottery.NET8.Common.Models.ActivityModel
{
    /// <summary>
    /// One recorded use of the app, with the device it came from. ActivityType holds a
    /// UserActivityType value.
    /// </summary>
    public class UserActivity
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
        public string DeviceToken { get; set; }
        public string ActivityType { get; set; }
        public DateTime ActivityDateTime { get; set; }
        public string? Email { get; set; }
        public string? ActivityDetail { get; set; }
    }
}
