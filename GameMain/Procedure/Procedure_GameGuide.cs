/*
 * Procedure state for a guide round. Load puts the start data into the player's World and starts
 * its timer, and OnUpdate advances it until the round ends and fires its game-over events.
 */
using GameFramework.Fsm;
using GameMain.Msg;

namespace GameMain
{
    /// <summary>
    /// 引导局流程：Load 给开局数据并开始一局。
    /// </summary>
    public class Procedure_GameGuide : FsmState<GameProcedureManager>
    {
        public GamePlayer GamePlayer { get; } = new GamePlayer();

        public void Load(StartGame_Data startGameData)
        {
            GamePlayer.World.StartGame_Data = startGameData;
            GamePlayer.Start();
        }

        public override void OnUpdate(IFsm<GameProcedureManager> procedureOwner, float elapseSeconds, float realElapseSeconds)
        {
            GamePlayer.Update(elapseSeconds);
        }
    }
}
