/*
 * Shows a popup that turns a supplied list of draw dates into one button per date inside the
 * page's flexDrawDate layout. Tapping a button parses its text back to a date, broadcasts it as a
 * GoToDrawMessage, logs the choice and closes all popups. SetupDrawDate has to run once the page's
 * named layout exists, and the button text format must match the parse pattern.
 */
using AuLottery.Maui.Resources.Languages;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using AuLottery.Maui.Messages;
using AuLottery.Maui.Services;
using System.Globalization;
using System.Windows.Input;

namespace AuLottery.Maui.ViewModels.CommonControlVM
{
    public partial class popDrawSelectionPageViewModel : BaseVM
    {
        Page Page;
        
        [ObservableProperty]
        List<DateOnly> lotteryDrawDate;

        public ICommand OKCommand { get; }
        public DateTime SelectedDate
        {
            get => _selectedDate;
            set => SetProperty(ref _selectedDate, value);
        }        

        object primaryColor_style = Color.FromArgb("#004b8c");
        object secondayColor_style = Color.FromArgb("#45b0e3");
        
        /// <summary>
        /// Defaults to today's date until a caller sets SelectedDate.
        /// </summary>
        DateTime _selectedDate = DateTime.Today;
        public popDrawSelectionPageViewModel(Page page, List<DateOnly> dateTimes, string lotteryType)
        { 
            this.Page = page;  
            this.Title = AppResources.SelectDrawDate;

            LotteryDrawDate = dateTimes;          
        }

        [RelayCommand]
        async Task SetupDrawDate()
        {
            try
            {
                var flexLayout = Page.FindByName<FlexLayout>("flexDrawDate");
                // If the page has no element named flexDrawDate, no buttons are made and nothing
                // is reported.
                if (flexLayout != null)
                {
                    // Buttons are appended rather than replaced, so running SetupDrawDate twice
                    // adds a second set.
                    foreach (var item in LotteryDrawDate)
                    {
                        var button = new Button
                        {
                            TextColor = Colors.White,
                            BackgroundColor = Color.FromHex("#3e8eed"),
                            FontAttributes = FontAttributes.Bold,
                            Text = item.ToString("dd/MM/yyyy"),
                            FontSize = 12,
                            Margin = new Thickness(0, 0, 4, 4),
                            Padding = new Thickness(0)
                        };
                        // Phones and tablets get fixed sizes. Any other idiom keeps the 12-point
                        // font from the initializer and has no width or height set.
                        if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                        {
                            button.FontSize = 12;
                            button.WidthRequest = 100;
                            button.HeightRequest = 40;
                        }
                        else if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                        {
                            button.FontSize = 30;
                            button.WidthRequest = 200;
                            button.HeightRequest = 80;
                        }
                        button.Clicked += BtnDrawDate_Clicked;

                        flexLayout.Add(button);
                    }
                }
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, null);
            }            
        }

        private async void BtnDrawDate_Clicked(object? sender, EventArgs e)
        {
            string date = ((Button)sender!).Text;

            // The button text is the only link back to the date, so it is parsed with the same
            // dd/MM/yyyy pattern that formatted it.
            var asDate = DateOnly.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            WeakReferenceMessenger.Default.Send<GoToDrawMessage>(new GoToDrawMessage(asDate));
            Util.LogUserActivity(AULottery.NET8.Common.Models.ActivityModel.UserActivityType.APP_DRAW_DATE_SELECT, date, Page.ToString());
            await Util.CloseAllPopup();
        }
    }
}
