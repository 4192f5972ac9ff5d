/*
 * Base view model for pages that bind to shared header text, busy and loading flags, and font
 * sizes, and that share a screenshot of a layout. Busy state is held as two mirrored flags, so
 * callers can set either one. The four font-size properties all read one backing value, first
 * taken from Util.GetFontSize and refreshed by CheckFontSize. The two share commands use IsBusy to
 * block re-entry. Each opens a loading popup, captures the given view to a PNG under
 * Constants.ImageRootPath, hands the file to the platform share sheet, and always resets the busy
 * state and closes popups at the end.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using AuLottery.Maui.Services;

using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AuLottery.Maui.ViewModels
{
    public partial class BaseVM(): ObservableObject
    {        
        string title = string.Empty;
        string subtitle = string.Empty;
        string icon = string.Empty;
        bool isBusy;
        bool isNotBusy = true;        
        private bool isLoading;
        private bool canLoadMore = true;
        string header = string.Empty;
        string footer = string.Empty;

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        public string Subtitle
        {
            get => subtitle;
            set => SetProperty(ref subtitle, value);
        }

        public string Icon
        {
            get => icon;
            set => SetProperty(ref icon, value);
        }

        /// <summary>
        /// Setting IsBusy also sets IsNotBusy to the opposite value, and IsNotBusy's setter does
        /// the same in return. The loop stops because SetProperty returns false when the value is
        /// unchanged. For example, IsBusy = true flips IsNotBusy to false, which sets IsBusy to
        /// true again; that call finds no change and stops.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (SetProperty(ref isBusy, value))
                    IsNotBusy = !isBusy;
            }
        }

        public bool IsNotBusy
        {
            get => isNotBusy;
            set
            {
                if (SetProperty(ref isNotBusy, value))
                    IsBusy = !isNotBusy;
            }
        }

        public bool IsLoading
        {
            get => isLoading;
            set => SetProperty(ref isLoading, value);
        }

        public bool CanLoadMore
        {
            get => canLoadMore;
            set => SetProperty(ref canLoadMore, value);
        }
        public string Header { get => header; set => SetProperty(ref header, value); }
        public string Footer { get => footer; set => SetProperty(ref footer, value); }

        /// <summary>
        /// Reads the app-wide flag on every get; this class raises no change notification for it.
        /// </summary>
        public bool ShowingAds => App.ShowingAds;

        /// <summary>
        /// Single backing value read by FontSize, FontSize_D5 and FontSize_D10; it is taken from
        /// the current setting when the view model is created.
        /// </summary>
        double m_FontSize = Util.GetFontSize();
        public double FontSize_Regular
        {
            get => Constants.REGULAR_FONT_SIZE;
        }
        public double FontSize_Medium
        {
            get => Constants.MEDIUM_FONT_SIZE;
        }
        public double FontSize_Large
        {
            get => Constants.LARGE_FONT_SIZE;
        }
        public double FontSize
        {
            get { return m_FontSize; }
            set
            {
                m_FontSize = value;
                OnPropertyChanged(nameof(FontSize));
            }
        }
        /// <summary>
        /// Returns the regular size unchanged when the stored size equals it, and otherwise returns
        /// five less. For example, a stored 20 that is not the regular size gives 15. The setter
        /// writes the shared backing value and raises only this property's name.
        /// </summary>
        public double FontSize_D5
        {
            get {
                if (m_FontSize == Constants.REGULAR_FONT_SIZE) return Constants.REGULAR_FONT_SIZE;
                return m_FontSize - 5;
            }
            set
            {
                m_FontSize = value;
                OnPropertyChanged(nameof(FontSize_D5));
            }
        }
        /// <summary>
        /// Always ten less than the stored size, so a stored 20 gives 10; the setter also replaces
        /// the shared backing value.
        /// </summary>
        public double FontSize_D10
        {
            get { return m_FontSize - 10; }
            set
            {
                m_FontSize = value;
                OnPropertyChanged(nameof(FontSize_D10));
            }
        }
        /// <summary>
        /// Compares the current setting with the cached size and assigns only when they differ. It
        /// writes both FontSize and FontSize_D5 so that each raises its own change notification.
        /// </summary>
        [RelayCommand]
        async Task CheckFontSize()
        {
            double fontSize = Util.GetFontSize();
            if (FontSize != fontSize) {
                FontSize = fontSize;
                FontSize_D5 = fontSize;
            }
        }

        [RelayCommand]
        async Task BtnShare(object stackLayout)
        {
            // The IsBusy check drops a second tap while a share is still running; the finally
            // block clears the flag again.
            if (IsBusy) return;
            IsBusy = true;
            await Util.OpenLoadingPopup();
            try
            {
                if (stackLayout != null)
                {
                    // A non-StackLayout argument makes the cast yield null, and the exception this
                    // causes goes to the catch below.
                    var result = await (stackLayout as StackLayout).CaptureAsync();
                    var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    // The name is built from the app name and a timestamp down to the second;
                    // FileMode.Create overwrites any file that already has the same name.
                    var fileName =
                        Path.Combine(Constants.ImageRootPath, AppInfo.Name + "_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".png");
                    Util.EnsureTempDataDirectory(Constants.ImageRootPath);
                    // The using block disposes the stream before sharing, so the PNG has been
                    // fully written when the share sheet opens it.
                    using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        await result.CopyToAsync(stream, ScreenshotFormat.Png, 100);
                    };

                    await Share.RequestAsync(new ShareFileRequest
                    {
                        Title = "4D KING",
                        File = new ShareFile(fileName)
                    });
                }
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex).ConfigureAwait(false);
            }
            finally
            {
                // Runs on success, on a caught error, and when the argument is null, so the busy
                // flags and loading popup never stay set.
                IsBusy = false;
                await Util.CloseAllPopup();
            }
        }
        /// <summary>
        /// Same flow as BtnShare, but it captures a CarouselView and uses a different share title.
        /// </summary>
        [RelayCommand]
        async Task BtnShareDetail(object carouselViewDetails)
        {
            if (IsBusy) return;
            IsBusy = true;
            await Util.OpenLoadingPopup();
            try
            {
                if (carouselViewDetails != null)
                {
                    var result = await (carouselViewDetails as CarouselView).CaptureAsync();
                    var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                    var fileName =
                        Path.Combine(Constants.ImageRootPath, AppInfo.Name + "_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".png");
                    Util.EnsureTempDataDirectory(Constants.ImageRootPath);
                    using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                    {
                        await result.CopyToAsync(stream, ScreenshotFormat.Png, 100);
                    };

                    await Share.RequestAsync(new ShareFileRequest
                    {
                        Title = "4D KING Live",
                        File = new ShareFile(fileName)
                    });
                }
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex).ConfigureAwait(false);
            }
            finally
            {
                IsBusy = false;
                await Util.CloseAllPopup();
            }
        }

    }
}
