namespace AuLottery.Maui.Helper
{
    /// <summary>
    /// One game offered in a region. Id is the upper-case game id, the same name as the game's
    /// PreferencesConstants entry (e.g. "SATURDAYXLOTTO").
    /// </summary>
    public class RegionLottery
    {
        public string Id { get; set; }
    }
}
