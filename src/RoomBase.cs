/*
 * Holds a room's RoomData in a node behaviour. Its Init and Shut defer to the base class, and its
 * per-frame Update does nothing.
 */
using GameMain.Msg;
using UnityEngine;

namespace HotFix
{
    /// <summary>
    /// 房间协议基类
    /// </summary>
    public class RoomBase : CNodeBehaviour
    {
        /// <summary>
        /// 匹配数据
        /// </summary>
        private RoomData m_RoomData;

        public RoomData RoomData { get => m_RoomData;  set => m_RoomData = value; }

        public override bool Init()
        {
            return base.Init();
        }

        public override bool Shut()
        {
            return base.Shut();
        }

        public override void Update(float elapsedTime)
        {
        }
    }
}
