/*
 * Stands in for device vibration by writing one log line per call.
 */
using GameFramework;

namespace GameMain
{
    /// <summary>
    /// 设备效果：这里没有振动器，振动只记一行日志。
    /// </summary>
    public class EffectManagerComponent : Singleton<EffectManagerComponent>
    {
        public void Vibrate()
        {
            DebugHandler.Log("Vibrate");
        }
    }
}
