/*
 * Static logging wrapper for the HotFix namespace that forwards each message to
 * GameFramework.DebugHandler; the private constructor stops instances from being created.
 */
namespace HotFix
{
    /// <summary>
    /// 调试模块。
    /// </summary>
    public class DebugHandler
    {
        private DebugHandler() { }

        /// <summary>
        /// 打印普通日志。
        /// </summary>
        /// <param name="_object">消息。</param>
        public static void Log(object _object)
        {
            GameFramework.DebugHandler.Log(_object);
        }

        /// <summary>
        /// 打印错误日志。
        /// </summary>
        /// <param name="_object">消息。</param>
        public static void LogError(object _object)
        {
            GameFramework.DebugHandler.LogError(_object);
        }

        /// <summary>
        /// 打印警告日志。
        /// </summary>
        /// <param name="_object">消息。</param>
        public static void LogWarning(object _object)
        { 
            GameFramework.DebugHandler.LogWarning(_object);
        }

        /// <summary>
        /// LogDebug has no level of its own and sends its message through the warning channel.
        /// </summary>
        public static void LogDebug(object _object)
        {

            GameFramework.DebugHandler.LogWarning(_object);
        }
    }
}
