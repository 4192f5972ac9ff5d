/*
 * Declares a Mopups popup page whose content is built from its XAML markup.
 */
using Mopups.Pages;
using Mopups.Animations;
using Mopups.Enums;


namespace AuLottery.Maui.Views
{
    public partial class LoadingPage : PopupPage
    {
        public LoadingPage()
        {
            InitializeComponent();
        }
    }
}
