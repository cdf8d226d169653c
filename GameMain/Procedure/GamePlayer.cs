/*
 * Times a round and ends it. GamePlayer.Start resets the clock, and Update adds frame time until
 * the configured Round_Seconds is reached. Then World.GameOver builds a GameOver_Data from the
 * players in StartGame_Data, stores it on WorldGameOverNode, and fires
 * Moudle_BattleEntityGenFinish with that data followed by GameOver on GameEntry.EventMsgPool.
 * StartGame_Data must be set before the round ends.
 */
using GameFramework;
using GameMain.Msg;
using GameMain.LockStep.Matching;

namespace GameMain
{
    /// <summary>
    /// 对局的替身：对局本身不在本项目里。Start 后按帧跑满 config.json 的 Round_Seconds，
    /// 然后由 World 结束对局。Stop 之后不再跑。
    /// </summary>
    public class GamePlayer
    {
        private bool m_BRun;
        private float m_Time;

        public World World { get; } = new World();

        public bool IsStop { get; private set; }

        public void Start()
        {
            m_Time = 0;
            m_BRun = true;
            IsStop = false;
        }

        public void Stop()
        {
            IsStop = true;
        }

        public void Update(float elapseSeconds)
        {
            if (!m_BRun || IsStop)
            {
                return;
            }
            m_Time += elapseSeconds;
            // For example, with Round_Seconds 60 and 0.5 s frames, the 120th update ends the
            // round.
            if (m_Time >= ConfigManagerComponent.Instance.GameConfig.Round_Seconds)
            {
                // Cleared before GameOver so the round ends only once until Start is called again.
                m_BRun = false;
                World.GameOver();
            }
        }
    }

    /// <summary>
    /// 对局世界：开局数据与结束数据。
    /// </summary>
    public class World
    {
        public StartGame_Data StartGame_Data;

        public WorldGameOverNode WorldGameOverNode { get; } = new WorldGameOverNode();

        /// <summary>
        /// 按开局的玩家填结束数据（阵营 0 胜，其余负），发出 Moudle_BattleEntityGenFinish（发送者为结束数据）与 GameOver。
        /// </summary>
        public void GameOver()
        {
            GameOver_Data data = new GameOver_Data();
            // Players whose MCamp equals CampA (0) win; every other camp loses.
            foreach (GamePlayerData player in StartGame_Data.MLsGamePlayerData)
            {
                data.MLsGameOverPlayerData.Add(new GameOverPlayerData
                {
                    Id = player.Id,
                    MGameResult = player.MCamp == (int)CarmpType.CampA ? EGame_Result.Victory : EGame_Result.Fail,
                });
            }
            WorldGameOverNode.GameOver_Data = data;
            DebugHandler.Log("Round over");
            GameEntry.EventMsgPool.Fire((uint)MyEnum.Moudle_BattleEntityGenFinish, data, null);
            GameEntry.EventMsgPool.Fire((uint)MyEnum.GameOver, null, null);
        }
    }

    /// <summary>
    /// 对局结束节点。
    /// </summary>
    public class WorldGameOverNode
    {
        public GameOver_Data GameOver_Data;
    }
}
