/*
 * Wraps the remote lottery web API in static async calls. Each call builds a fresh HttpClient with
 * the ApiKey header and targets an endpoint named by filling the URL template's placeholder. It
 * then turns the JSON reply into model objects. Methods that return data give the decoded result
 * on a success status and log and return null otherwise, so callers must handle null. Read calls
 * carry their parameters in the query string, while GetAllLotteriesTopDraw and
 * InsertUserActivityAsync post a JSON body. InsertUserActivityAsync is the sink that
 * UserActivityLogger feeds with batches of queued activities.
 */
using AULottery.NET8.Common.Models;
using AULottery.NET8.Common.Models.ActivityModel;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using System.Web;

namespace AuLottery.Maui.Services
{
    public class DataService
    {
        /// <summary>
        /// string.Format fills this template's {0} slot with each endpoint name. For example,
        /// OzLotto_Get_Next_Draw requests the template with {0} replaced by
        /// "OzLotto_Get_Next_Draw".
        /// </summary>
        private static String AU_URL = Constants.AUUrl;

        public DataService()
        {
        }

        /// <summary>
        /// Returns a new client on a default handler on every call. Headers belong to the client,
        /// so each method adding ApiKey never stacks duplicate headers across calls.
        /// </summary>
        private static HttpClient GetHttpClient()
        {
            HttpClientHandler handler = new HttpClientHandler();
            return new HttpClient(handler);
        }

        /// <summary>
        /// Posts the search query as UTF-8 JSON and decodes the reply as ALL_LOTTERIES. A
        /// non-success status is logged and yields null. Network or JSON exceptions are not caught
        /// here and reach the caller.
        /// </summary>
        public static async Task<ALL_LOTTERIES> GetAllLotteriesTopDraw(AU_Search_Query query)
        {
            HttpClient _httpClient = GetHttpClient();
            String re = JsonConvert.SerializeObject(query);
            _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
            StringContent content = new StringContent(re, Encoding.UTF8, "application/json");
            Uri uri = new Uri(string.Format(AU_URL, "GetAllLotteriesTopDraw"));
            HttpResponseMessage response = await _httpClient.PostAsync(uri, content);
            if (response.IsSuccessStatusCode)
            {
                string res = await response.Content.ReadAsStringAsync();

                return JsonConvert.DeserializeObject<ALL_LOTTERIES>(res);
            }
            else
            {
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get all lotteries is not success");
            }
            return null;
        }

        /// <summary>
        /// Fetches one page of records for a game from the endpoint named after it. For example,
        /// lotteryGame "Toto", startingPoint 20 and recordQuantity 10 post to the
        /// "Toto_GetMoreRecords" endpoint with query
        /// lotteryGame=Toto&amp;startingPoint=20&amp;number=10. Unlike the other readers, it
        /// catches and logs every exception, so failures of any kind come back as null.
        /// </summary>
        public static async Task<List<T>> GetLotteryNextDrawAsync<T>(string lotteryGame, int startingPoint, int recordQuantity)
        {
            try
            {
                HttpClient _httpClient = GetHttpClient();
                _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
                Uri uri = new Uri(string.Format(AU_URL, lotteryGame + "_GetMoreRecords"));
                // ParseQueryString returns a collection whose ToString URL-encodes each pair and
                // joins them with &, so a game name with spaces or symbols is escaped in the final
                // URL.
                NameValueCollection query = HttpUtility.ParseQueryString(string.Format("lotteryGame={0}", lotteryGame));
                query.Add("startingPoint", startingPoint.ToString());
                query.Add("number", recordQuantity.ToString());
                // Port -1 makes the builder leave the explicit port out of the rebuilt URL, so the
                // scheme's default port applies.
                UriBuilder myUrl = new UriBuilder(uri) { Port = -1 };
                myUrl.Query = query.ToString();
                // All parameters travel in the query string, so the POST carries an empty body.
                var message = new StringContent("");

                HttpResponseMessage response = await _httpClient.PostAsync(myUrl.ToString(), message);
                if (response.IsSuccessStatusCode)
                {
                    string apiResponse = await response.Content.ReadAsStringAsync();
                    // The reply is first read as a list of loose JSON nodes, and each node's text
                    // is decoded again into T, which lets one method serve any record type. A JSON
                    // null reply makes Select throw, and the catch turns that into a logged null.
                    return JsonConvert.DeserializeObject<List<object>>(apiResponse).Select(item => JsonConvert.DeserializeObject<T>(item.ToString())).ToList();
                }
                else
                {
                    App.Logger.LogWarning(DateTime.Now.ToString() + " Warn " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Next Lottery Result is not success");
                }
                return null;
            }
            catch (Exception ex)
            {
                App.Logger.LogError(ex, DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Next Lottery Result is not success");
                return null;
            }
        }

        /// <summary>
        /// Issues a GET for the latest Oz Lotto draws with the count as number, so record 5 gives
        /// query number=5. A failed status yields a logged null, and exceptions propagate.
        /// </summary>
        public static async Task<List<OzLotto>> OzLotto_Get_Top_Draw(int record)
        {
            HttpClient _httpClient = GetHttpClient();
            _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
            Uri uri = new Uri(string.Format(AU_URL, "OzLotto_Get_Top_Draw"));
            NameValueCollection query = HttpUtility.ParseQueryString(string.Format("number={0}", record));
            UriBuilder myUrl = new UriBuilder(uri);
            myUrl.Port = -1;
            myUrl.Query = query.ToString();

            _httpClient.BaseAddress = new Uri(myUrl.ToString());

            HttpResponseMessage response = await _httpClient.GetAsync(myUrl.ToString());
            if (response.IsSuccessStatusCode)
            {
                string apiResponse = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<OzLotto>>(apiResponse);
            }
            else
            {
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Top Oz Lotto is not success");
            }
            return null;
        }

        /// <summary>
        /// Same GET pattern as OzLotto_Get_Top_Draw, with paging added: startingPoint 10 and
        /// recordQuantity 5 give startingPoint=10&amp;number=5. A failed status is logged as a
        /// warning, not an error.
        /// </summary>
        public static async Task<List<OzLotto>> OzLotto_Get_Next_Draw(int startingPoint, int recordQuantity)
        {
            HttpClient _httpClient = GetHttpClient();
            _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
            Uri uri = new Uri(string.Format(AU_URL, "OzLotto_Get_Next_Draw"));
            NameValueCollection query = HttpUtility.ParseQueryString(string.Format("startingPoint={0}", startingPoint));
            query.Add("number", recordQuantity.ToString());
            UriBuilder myUrl = new UriBuilder(uri);
            myUrl.Port = -1;
            myUrl.Query = query.ToString();

            _httpClient.BaseAddress = new Uri(myUrl.ToString());

            HttpResponseMessage response = await _httpClient.GetAsync(myUrl.ToString());
            if (response.IsSuccessStatusCode)
            {
                string apiResponse = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<OzLotto>>(apiResponse);
            }
            else
            {
                App.Logger.LogWarning(DateTime.Now.ToString() + " Warn " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Next Oz Lotto Result is not success");
            }
            return null;
        }

        /// <summary>
        /// Asks for the winning history of one combination on the Sports Toto 4D endpoint. Because
        /// number is a string, leading zeros such as "0123" are sent as typed, and the query
        /// collection URL-encodes the value.
        /// </summary>
        public static async Task<List<LotteryWinningInformation>> Get_SportsToto4D_Combination_Winning_History(string number)
        {
            HttpClient _httpClient = GetHttpClient();
            _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
            Uri uri = new Uri(string.Format(AU_URL, "Get_SportsToto4D_Combination_Winning_History"));
            NameValueCollection query = HttpUtility.ParseQueryString(string.Format("number={0}", number));
            UriBuilder myUrl = new UriBuilder(uri);
            myUrl.Port = -1;
            myUrl.Query = query.ToString();

            _httpClient.BaseAddress = new Uri(myUrl.ToString());

            HttpResponseMessage response = await _httpClient.GetAsync(myUrl.ToString());
            if (response.IsSuccessStatusCode)
            {
                string apiResponse = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<LotteryWinningInformation>>(apiResponse);
            }
            else
            {
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Sports Toto 4D Winning Combination Result is not success");
            }
            return null;
        }

        /// <summary>
        /// Same request shape as the Sports Toto lookup, aimed at the Damacai endpoint.
        /// </summary>
        public static async Task<List<LotteryWinningInformation>> Get_Damacai_Combination_Winning_History(string number)
        {
            HttpClient _httpClient = GetHttpClient();
            _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
            Uri uri = new Uri(string.Format(AU_URL, "Get_Damacai_Combination_Winning_History"));
            NameValueCollection query = HttpUtility.ParseQueryString(string.Format("number={0}", number));
            UriBuilder myUrl = new UriBuilder(uri);
            myUrl.Port = -1;
            myUrl.Query = query.ToString();

            _httpClient.BaseAddress = new Uri(myUrl.ToString());

            HttpResponseMessage response = await _httpClient.GetAsync(myUrl.ToString());
            if (response.IsSuccessStatusCode)
            {
                string apiResponse = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<LotteryWinningInformation>>(apiResponse);
            }
            else
            {
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Damacai 4D Winning Combination Result is not success");
            }
            return null;
        }

        /// <summary>
        /// Same request shape again, aimed at the Magnum 4D endpoint.
        /// </summary>
        public static async Task<List<LotteryWinningInformation>> Get_Magnum4D_Combination_Winning_History(string number)
        {
            HttpClient _httpClient = GetHttpClient();
            _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
            Uri uri = new Uri(string.Format(AU_URL, "Get_Magnum4D_Combination_Winning_History"));
            NameValueCollection query = HttpUtility.ParseQueryString(string.Format("number={0}", number));
            UriBuilder myUrl = new UriBuilder(uri);
            myUrl.Port = -1;
            myUrl.Query = query.ToString();

            _httpClient.BaseAddress = new Uri(myUrl.ToString());

            HttpResponseMessage response = await _httpClient.GetAsync(myUrl.ToString());
            if (response.IsSuccessStatusCode)
            {
                string apiResponse = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<List<LotteryWinningInformation>>(apiResponse);
            }
            else
            {
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Magnum 4D Winning Combination Result is not success");
            }
            return null;
        }

        /// <summary>
        /// Posts the whole batch as one JSON array to the "Insert" action of the separate activity
        /// URL template. When there is no connectivity, the method returns without sending and
        /// holds no copy of the list. A failed status is logged, and exceptions go to
        /// Util.HandleError instead of reaching the caller.
        /// </summary>
        public static async Task InsertUserActivityAsync(List<UserActivity> userActivities)
        {
            try
            {
                if(Util.CheckInternetConnectivity())
                {
                    HttpClient _httpClient = GetHttpClient();
                    _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
                    string re = JsonConvert.SerializeObject(userActivities);
                    StringContent content = new StringContent(re, Encoding.UTF8, "application/json");
                    Uri uri = new Uri(string.Format(Constants.UserActivityUrl, "Insert"));
                    HttpResponseMessage response = await _httpClient.PostAsync(uri, content);
                    if (response.IsSuccessStatusCode)
                    {
                        return;
                    }
                    else
                    {
                        App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " GetShopeeProductsAsync is not success");
                    }
                }

                return;
            }
            catch (Exception exc)
            {
                await Util.HandleError(exc);
            }
        }

        /// <summary>
        /// Sends a GET to the ClearCache action with no query and no reply to read. Success just
        /// returns, a failed status is only logged, and exceptions reach the caller.
        /// </summary>
        public static async Task ClearCache()
        {
            HttpClient _httpClient = GetHttpClient();
            _httpClient.DefaultRequestHeaders.Add("ApiKey", Constants.APIKey);
            UriBuilder myUrl = new UriBuilder(new Uri(string.Format(AU_URL, "ClearCache")))
            {
                Port = -1,
            };
            _httpClient.BaseAddress = new Uri(myUrl.ToString());

            HttpResponseMessage response = await _httpClient.GetAsync(myUrl.ToString());
            if (response.IsSuccessStatusCode)
            {
                return;
            }
            else
            {
                App.Logger.LogError(DateTime.Now.ToString() + " Error " + MethodBase.GetCurrentMethod().DeclaringType.Name + " " + MethodBase.GetCurrentMethod().Name + " Get Top Draw Magnum Result is not success");
            }
        }
    }
}
