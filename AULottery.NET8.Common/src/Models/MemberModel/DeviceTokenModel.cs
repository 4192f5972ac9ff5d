/*
 * Groups an email with an old and a new device token string.
 */
namespace AULottery.NET8.Common.Models.MemberModel
{
    public class DeviceTokenModel
    {
        public string Email { get; set; }
        public string OldDeviceToken { get; set; }
        public string NewDeviceToken { get; set; }
    }
}
