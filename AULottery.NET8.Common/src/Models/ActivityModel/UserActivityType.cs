/*
 * Defines the fixed set of activity type strings that describe user actions in the app, such as
 * opening or resuming it, ad events, number searches, notifications, favourites and membership
 * changes. Each entry is a public static string field, and its value is the identifier that gets
 * stored or sent.
 */
namespace AULottery.NET8.Common.Models.ActivityModel
{
    public class UserActivityType
    {
        /// <summary>
        /// The fields are static but neither const nor readonly, so their values are read at run
        /// time rather than compiled in, and they cannot serve as switch case labels or attribute
        /// arguments.
        /// </summary>
        public static string APP_OPEN = "APP_OPEN";
        public static string APP_RESUME = "APP_RESUME";
        public static string APP_SLEEP = "APP_SLEEP";
        public static string ADV_CLICK = "ADV_CLICK";
        public static string ADV_IMPRESSION = "ADV_IMPRESSION";
        public static string ADV_OPEN = "ADV_OPEN";
        public static string ADV_CLOSE = "ADV_CLOSE";
        public static string APP_HISTORY_SEARCH = "APP_HISTORY_SEARCH";
        public static string APP_FD_NUMBER_SEARCH = "APP_FD_NUMBER_SEARCH";
        public static string APP_TOTO_NUMBER_SEARCH = "APP_TOTO_NUMBER_SEARCH";
        public static string APP_SWEEP_NUMBER_SEARCH = "APP_SWEEP_NUMBER_SEARCH";
        /// <summary>
        /// The value differs from the field name because it includes SPIN, so anything matching
        /// recorded activity must compare against this string, not the field name.
        /// </summary>
        public static string APP_RNG_ADD = "APP_RNG_SPIN_ADD";
        /// <summary>
        /// As with the add case, the value includes SPIN, which the field name leaves out.
        /// </summary>
        public static string APP_RNG_DELETE = "APP_RNG_SPIN_DELETE";
        public static string APP_INSPIRATION_NUMBER_SEARCH = "APP_INSPIRATION_NUMBER_SEARCH";
        public static string APP_NOTIFICATION_RECEIVED = "APP_NOTIFICATION_RECEIVED";
        public static string APP_NOTIFICATION_TAPPED = "APP_NOTIFICATION_TAPPED";
        public static string APP_NOTIFICATION_DELETED = "APP_NOTIFICATION_DELETED";
        public static string APP_ERROR = "APP_ERROR";
        public static string APP_TOKEN_UPDATE = "APP_TOKEN_UPDATE";
        public static string APP_SETTING_UPDATE = "APP_SETTING_UPDATE";
        public static string APP_FAV_NUMBER_ADD = "APP_FAV_NUMBER_ADD";
        public static string APP_FAV_NUMBER_DELETE = "APP_FAV_NUMBER_DELETE";
        public static string APP_ANALYTIC_ANALYSE = "APP_ANALYTIC_ANALYSE";
        public static string APP_DRAW_DATE_SELECT = "APP_DRAW_DATE_SELECT";
        public static string APP_GOOGLE_SIGN_IN = "APP_GOOGLE_SIGN_IN";
        public static string APP_MEMBERSHIP_SIGN_IN = "APP_MEMBERSHIP_SIGN_IN";
        public static string APP_MEMBERSHIP_SIGN_OUT = "APP_MEMBERSHIP_SIGN_OUT";
        public static string APP_MEMBERSHIP_PASSWORD_UPDATE = "APP_MEMBERSHIP_PASSWORD_UPDATE";
        public static string APP_MEMBERSHIP_PROFILE_UPDATE = "APP_MEMBERSHIP_PROFILE_UPDATE";
        public static string APP_MEMBERSHIP_REGISTER = "APP_MEMBERSHIP_REGISTER";
        public static string APP_MEMBERSHIP_PASSWORD_RESET = "APP_MEMBERSHIP_PASSWORD_RESET";
        public static string APP_MEMBERSHIP_TOKEN = "APP_MEMBERSHIP_TOKEN";
        public static string APP_MEMBERSHIP_DELETE = "APP_MEMBERSHIP_DELETE";
        public static string APP_SHOPEE_PRODUCT_CLICKED = "APP_SHOPEE_PRODUCT_CLICKED";
        public static string APP_SHOPEE_PRODUCT_FILTER = "APP_SHOPEE_PRODUCT_FILTER";
    }
}
