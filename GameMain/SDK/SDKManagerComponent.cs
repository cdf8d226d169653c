// Stand-in for the platform SDK (sign-in and analytics): sign-in hands out a generated guest account,
// analytics events are only logged.
using System.Collections.Generic;
using GameFramework;

namespace GameMain.SDK
{
    public class SDKManagerComponent : Singleton<SDKManagerComponent>
    {
        public SDKPlugin SDKPlugin { get; } = new SDKPlugin();
    }

    /// <summary>
    /// 平台插件：登录得到游客账号，统计事件写日志。
    /// </summary>
    public class SDKPlugin
    {
        public string Platform
        {
            get { return "Guest"; }
        }

        /// <summary>
        /// 登录平台：生成游客账号，填入 TCP 管理器，再像平台的登录回调那样发起游戏登录（MyEnum.SendLoginMsg）。
        /// </summary>
        public string SdkGetAccount()
        {
            string account = "guest" + IdGenerater.GenerateId();
            DebugHandler.Log("SdkGetAccount " + account);
            NetWorkManagerComponent.Instance.TcpNetWorkManager.Account = account;
            GameEntry.EventMsgPool.Fire((uint)MyEnum.SendLoginMsg, this, null);
            return account;
        }

        public void SendAnalyticsEvent(string eventName, Dictionary<string, string> eventData)
        {
            List<string> ls = new List<string>();
            foreach (KeyValuePair<string, string> kv in eventData)
            {
                ls.Add(kv.Key + "=" + kv.Value);
            }
            DebugHandler.Log("AnalyticsEvent " + eventName + ": " + string.Join(", ", ls));
        }
    }
}
