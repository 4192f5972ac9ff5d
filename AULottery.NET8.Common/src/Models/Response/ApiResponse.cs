/*
 * Generic result wrapper: Success sets IsSuccess and Data, Fail clears IsSuccess and sets
 * ErrorMessage, and both pass through an optional status code.
 */
namespace AULottery.NET8.Common.Models.Response
{
    public class ApiResponse<T>
    {
        public bool IsSuccess { get; set; }
        public T Data { get; set; }
        public string ErrorMessage { get; set; }
        public int? StatusCode { get; set; }

        public static ApiResponse<T> Success(T data, int? statusCode = null)
        {
            return new ApiResponse<T>
            {
                IsSuccess = true,
                Data = data,
                StatusCode = statusCode
            };
        }

        /// <summary>
        /// Data stays at the default of T here, so callers should check IsSuccess before reading
        /// it.
        /// </summary>
        public static ApiResponse<T> Fail(string errorMessage, int? statusCode = null)
        {
            return new ApiResponse<T>
            {
                IsSuccess = false,
                ErrorMessage = errorMessage,
                StatusCode = statusCode
            };
        }
    }
}
