/*
 * Keeps the list of dismissed announcement GUIDs as one JSON array string in app Preferences.
 * Adding a GUID reads the whole list, appends the GUID if it is absent and rewrites the list.
 * Clearing removes the key.
 */
using System.Text.Json;

namespace AuLottery.Maui.Services
{
    public static class AnnouncementStorage
    {
        private const string DismissedKey = "DismissedAnnouncementGuids";

        public static List<Guid> GetDismissedGuids()
        {
            string json = Preferences.Get(DismissedKey, string.Empty);
            // A missing or blank key, or a stored JSON null, yields a new empty list. Malformed
            // JSON makes Deserialize throw a JsonException, which reaches the caller.
            if (!string.IsNullOrWhiteSpace(json))
            {
                var list = JsonSerializer.Deserialize<List<Guid>>(json);
                return list ?? new List<Guid>();
            }
            return new List<Guid>();
        }

        public static void AddDismissedGuid(Guid guid)
        {
            var list = GetDismissedGuids();
            if (!list.Contains(guid))
            {
                list.Add(guid);
                string json = JsonSerializer.Serialize(list);
                Preferences.Set(DismissedKey, json);
            }
        }

        public static void ClearDismissedGuids()
        {
            Preferences.Remove(DismissedKey);
        }
    }
}
