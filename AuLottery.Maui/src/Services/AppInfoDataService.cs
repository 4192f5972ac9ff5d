/*
 * Posts the device's App_Access_Info as UTF-8 JSON to the AccessInfo method under
 * Constants.AppInfoUrl, and no exception escapes the call.
 */
using AuLottery.Maui.Models;
using Newtonsoft.Json;
using System.Text;

namespace AuLottery.Maui.Services
{
    public static class AppInfoDataService
    {
        /// <summary>
        /// Posts the access info to the server; errors go to Util.HandleError.
        /// </summary>
        public static async Task SaveAccessInfo(App_Access_Info accessInfo)
        {
            try
            {
                using var httpClient = new HttpClient();
                var content = new StringContent(JsonConvert.SerializeObject(accessInfo), Encoding.UTF8, "application/json");
                var response = await httpClient.PostAsync(string.Format(Constants.AppInfoUrl, "AccessInfo"), content);
                // A non-success status throws here, so it reaches the catch and is reported like a
                // network error.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                await Util.HandleError(ex, nameof(SaveAccessInfo));
            }
        }
    }
}
