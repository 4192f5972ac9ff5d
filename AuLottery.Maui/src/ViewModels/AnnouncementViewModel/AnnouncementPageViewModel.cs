/*
 * Prepares one announcement for a popup, using the Chinese text when the current culture name
 * starts with "zh" and default colours when none are given. It closes the popup either plainly or
 * after recording the announcement as dismissed.
 */
using Mopups.Services;
using AuLottery.Maui.Models;
using AuLottery.Maui.Services;

namespace AuLottery.Maui.ViewModels.AnnouncementViewModel
{
    public partial class AnnouncementPageViewModel : ObservableObject
    {
        [ObservableProperty] string title;

        [ObservableProperty] string message;

        [ObservableProperty] string backgroundColor;

        [ObservableProperty] string textColor;

        [ObservableProperty] App_Announcement announcement;

        public AnnouncementPageViewModel(App_Announcement announcement)
        {
            this.Announcement = announcement;
            var culture = LocalizationResourceManager.Instance.CurrentCulture;
            // For a culture such as "zh-CN", a null Title_ZH falls back to Title and then to an
            // empty string. Other cultures never read the _ZH fields.
            this.Title = culture.Name.ToLower().StartsWith("zh")
                ? announcement?.Title_ZH ?? announcement?.Title ?? string.Empty
                : announcement?.Title ?? string.Empty;
            this.Message = culture.Name.ToLower().StartsWith("zh")
                ? announcement?.Message_ZH ?? announcement?.Message ?? string.Empty
                : announcement?.Message ?? string.Empty;
            this.BackgroundColor = string.IsNullOrEmpty(announcement?.MessageBackgroundColor)
                ? "White"
                : announcement.MessageBackgroundColor;
            this.TextColor = string.IsNullOrEmpty(announcement?.MessageColor)
                ? "Black"
                : announcement.MessageColor;
        }

        [RelayCommand]
        async Task ClosePopup()
        {
            await MopupService.Instance.PopAsync(true);
        }

        [RelayCommand]
        async Task DismissAndClose()
        {
            // Announcements marked AlwaysVisible close without being stored, so they never enter
            // the dismissed list.
            if (this.Announcement != null && !this.Announcement.AlwaysVisible)
            {
                AnnouncementStorage.AddDismissedGuid(this.Announcement.MsgGuid);
            }
            await ClosePopup();
        }
    }
}
