/*
 * Holds the push topic names as lower-case strings. Each game topic is its LotteryInitializer id
 * in lower case, e.g. SATURDAYXLOTTO becomes "saturdayxlotto".
 */
namespace AuLottery.Maui.Models.PushNotificationModel
{
    /// <summary>
    /// Push topic names: every device takes TAG_GENERAL, plus one topic for each game it follows.
    /// </summary>
    public static class NotificationConstants
    {
        /// <summary>
        /// Same text as the id of the "general" channel in NotificationChannel.
        /// </summary>
        public static readonly string TAG_GENERAL = "general";
        public static readonly string TAG_OZLOTTO = "ozlotto";
        public static readonly string TAG_POWERBALL = "powerball";
        public static readonly string TAG_SATURDAYLOTTO = "saturdaylotto";
        public static readonly string TAG_SATURDAYXLOTTO = "saturdayxlotto";
        public static readonly string TAG_SATURDAYGOLDLOTTO = "saturdaygoldlotto";
        /// <summary>
        /// TATTSLOTTO is the Saturday draw's name in Northern Territory, Tasmania and Victoria.
        /// </summary>
        public static readonly string TAG_TATTSLOTTO = "tattslotto";
        public static readonly string TAG_MILLIONAIREMEDLEY = "millionairemedley";
        public static readonly string TAG_WEEKDAYWINDFALL = "weekdaywindfall";
        public static readonly string TAG_SETFORLIFE = "setforlife";
        public static readonly string TAG_SUPER66 = "super66";
        public static readonly string TAG_CASH3 = "cash3";
        /// <summary>
        /// LOTTOSTRIKE appears only in the New South Wales &amp; ACT list in LotteryInitializer.
        /// </summary>
        public static readonly string TAG_LOTTOSTRIKE = "lottostrike";
    }
}
