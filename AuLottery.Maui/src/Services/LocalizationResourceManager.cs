using AuLottery.Maui.Resources.Languages;
using System.ComponentModel;
using System.Globalization;

namespace AuLottery.Maui.Services
{
    /// <summary>
    /// The app's strings in the current culture, for XAML through TranslateExtension, which binds
    /// to the indexer. Changing CurrentCulture refreshes every such binding.
    /// </summary>
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        public static LocalizationResourceManager Instance { get; } = new();

        private CultureInfo currentCulture = CultureInfo.CurrentUICulture;

        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                currentCulture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
            }
        }

        public string this[string key] => AppResources.ResourceManager.GetString(key, CurrentCulture) ?? key;

        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
