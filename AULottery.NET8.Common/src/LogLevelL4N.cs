using log4net;

namespace AULottery.NET8.Common
{
    /// <summary>
    /// 日志记录对象
    /// </summary>
    public enum LogLevelL4N
    {
        /// <summary>
        /// Values start at 1 and are not in severity order, so do not compare them numerically as
        /// severity.
        /// </summary>
        DEBUG = 1,              //调试信息
        ERROR = 2,              //错误信息
        FATAL = 3,              //致命错误信息
        INFO = 4,               //普通类型日志信息
        WARN = 5                //警告提醒类型日志信息
    }
}
