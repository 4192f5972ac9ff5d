namespace AuLottery.Maui.Models
{
    /// <summary>
    /// A message from the server shown in the main page's banner. The _ZH texts are used under a
    /// Chinese culture; colours are colour names or #hex strings.
    /// </summary>
    public class App_Announcement
    {
        public Guid MsgGuid { get; set; }
        public string? Title { get; set; }
        public string? Title_ZH { get; set; }
        public string? Message { get; set; }
        public string? Message_ZH { get; set; }
        public string? ShortMessage { get; set; }
        public string? ShortMessage_ZH { get; set; }
        public string? MessageColor { get; set; }
        public string? MessageBackgroundColor { get; set; }
        public bool AlwaysVisible { get; set; }
        public int MessagePriority { get; set; }
    }
}
