namespace AuLottery.Maui.Models
{
    /// <summary>
    /// A language the settings page can offer.
    /// </summary>
    public class Language
    {
    }
}
