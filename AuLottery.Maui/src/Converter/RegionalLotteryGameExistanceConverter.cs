/*
 * Multi-binding converter that reports whether the lottery game named by the string parameter
 * exists in the region bound as the first value.
 */
using System.Globalization;
using AuLottery.Maui.Helper.LotteryMappingHelper;

namespace AuLottery.Maui.Converter
{
    public class RegionalLotteryGameExistanceConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length >= 1)
            {
                if (values[0] is string selectedRegion && parameter is string lotteryGame)
                {
                    return LotteryInitializer.LotteryExistInTheRegion(selectedRegion, lotteryGame);
                }
            }
            // False when values is empty, when the first value isn't a string, or when the
            // parameter isn't a string.
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
