/*
 * Procedure state for a networked round. SetLoadData stores the start data in both the cache field
 * and the player's World and sets the state to Load. Load then switches to Gaming and starts the
 * GamePlayer, whose timer OnUpdate advances on each FSM update.
 */
using GameFramework;
using GameFramework.Fsm;
using GameMain.Msg;

namespace GameMain
{
    /// <summary>
    /// 对局流程：热更新层在匹配成功后创建并进入，SetLoadData 给开局数据，Load 开始一局。
    /// </summary>
    public class Procedure_Game : FsmState<GameProcedureManager>
    {
        public enum PGame_St
        {
            Load,
            Gaming,
            GameOver,
        }

        /// <summary>结算走的服务器（EnumSvrType：1 主服务器，2 房间服务器）</summary>
        public int IServer_Type;

        public PGame_St Game_St;

        public StartGame_Data Cache_StartGame_Data;

        public GamePlayer GamePlayer { get; } = new GamePlayer();

        public void SetLoadData(RoomData roomData, StartGame_Data startGameData)
        {
            Cache_StartGame_Data = startGameData;
            GamePlayer.World.StartGame_Data = startGameData;
            Game_St = PGame_St.Load;
        }

        public void Load()
        {
            Game_St = PGame_St.Gaming;
            GamePlayer.Start();
        }

        public override void OnUpdate(IFsm<GameProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            // Does nothing until Load starts the player, and stops advancing once the round has
            // ended.
            GamePlayer.Update(elapseSeconds);
        }

        /// <summary>
        /// 上报回放：没有回放请求消息，只记日志。
        /// </summary>
        public void SendReplayData(int reason)
        {
            DebugHandler.Log("SendReplayData " + reason);
        }
    }
}
