namespace AuLottery.Maui.Models
{
    /// <summary>
    /// The server's maintenance records, one per app; the app looks for AppName "aulottery".
    /// </summary>
    public class App_Maintenance_Info
    {
        public List<App_Maintenance_Detail>? Value { get; set; }
    }

    public class App_Maintenance_Detail
    {
        public string AppName { get; set; }
        public bool Maintenance { get; set; }
        public DateTime MaintenanceStart { get; set; }
        public DateTime MaintenanceEnd { get; set; }
        public string Message { get; set; }
    }
}
