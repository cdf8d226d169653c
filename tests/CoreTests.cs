/*
 * Checks the framework pieces directly in this process, with no player running: the FSM's callback
 * order, per-id dispatch in EventPool, time and frame triggers, rank and name rules from
 * GameCommon, and one TCP round trip. Each test builds its own objects and asserts on what it
 * records in a list or gets back from a call. Only the TCP test opens sockets. It uses fixed
 * loopback ports and stops its server in finally, so the server does not hold them after the test;
 * the assembly-wide CollectionBehavior in GameSession.cs keeps tests from running at the same
 * time.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Fsm;
using GameMain;
using GameMain.Msg;
using GameMain.Net;
using GameMain.Table;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules of GameFramework, the trigger, the tables and the TCP manager that the windows rest on.
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// An empty owner type whose only job is to give Fsm&lt;Owner&gt; its type argument.
        /// </summary>
        private class Owner
        {
        }

        /// <summary>
        /// Appends "&lt;name&gt;.&lt;callback&gt;" to the shared list on each lifecycle call, and
        /// marks a Leave that happens at shutdown with "!". The test can then compare the whole
        /// sequence as one string.
        /// </summary>
        private class State : FsmState<Owner>
        {
            public readonly List<string> Calls;
            private readonly string m_Name;

            public State(string name, List<string> calls)
            {
                m_Name = name;
                Calls = calls;
            }

            public override void OnInit(IFsm<Owner> fsm) { Calls.Add(m_Name + ".Init"); }
            public override void OnEnter(IFsm<Owner> fsm) { Calls.Add(m_Name + ".Enter"); }
            public override void OnLeave(IFsm<Owner> fsm, bool isShutdown) { Calls.Add(m_Name + ".Leave" + (isShutdown ? "!" : "")); }
            public override void OnDestroy(IFsm<Owner> fsm) { Calls.Add(m_Name + ".Destroy"); }
        }

        /// <summary>
        /// Two separate types so that ChangeState&lt;T&gt; and IsInState&lt;T&gt; can name each
        /// one; both write to the same list, so their order relative to each other is kept.
        /// </summary>
        private class StateA : State { public StateA(List<string> c) : base("A", c) { } }

        private class StateB : State { public StateB(List<string> c) : base("B", c) { } }

        [Fact]
        public void Fsm_ChangesRemovesAndRefusesUnknownStates()
        {
            var calls = new List<string>();
            var fsm = new Fsm<Owner>(new Owner());
            fsm.CreateFsmState(new StateA(calls));
            fsm.CreateFsmState(new StateB(calls));
            // State is only the base class of the two registered states, so the test expects the
            // target state to be found by exact type and the call to throw.
            Assert.Throws<GameFrameworkException>(() => fsm.ChangeState<State>());
            fsm.ChangeState<StateA>();
            fsm.ChangeState<StateB>();
            Assert.True(fsm.IsInState<StateB>());
            Assert.False(fsm.IsInState<StateA>());
            fsm.RemoveFsmState<StateB>();
            Assert.Null(fsm.GetState<StateB>());
            // The expected order: both states initialise on creation, A enters, changing to B
            // makes A leave and B enter, and removing the current state B gives a Leave with the
            // shutdown flag before its Destroy.
            Assert.Equal("A.Init B.Init A.Enter A.Leave B.Enter B.Leave! B.Destroy", string.Join(" ", calls));
        }

        [Fact]
        public void EventPool_FiresByIdAndLetsAHandlerRemoveItself()
        {
            var pool = new EventPool<object, object>();
            var got = new List<string>();
            EventAction<object, object> once = null;
            // The handler removes itself while Fire is running. On the first Fire it still runs,
            // ahead of the handler added after it, and on the second Fire it is gone, which gives
            // "once", "always x", "always y".
            once = (a, b) => { got.Add("once"); pool.RemoveEvent(1, once); };
            pool.AddEvent(1, once);
            pool.AddEvent(1, (a, b) => got.Add("always " + a));
            // Registered under id 2, so neither Fire(1, …) reaches it, and "other" must never
            // appear.
            pool.AddEvent(2, (a, b) => got.Add("other"));
            pool.Fire(1, "x", null);
            pool.Fire(1, "y", null);
            Assert.Equal(new[] { "once", "always x", "always y" }, got);
        }

        [Fact]
        public void Triggers_FireAfterSecondsOrFrames()
        {
            var root = new TriggerManagerComponent().TriggerManager.TimeTriggerRoot;
            var got = new List<string>();
            // The third argument "t" comes back as the callback's first argument, which turns
            // "time " + a into "time t".
            root.StartTmTg(1, (a, b) => got.Add("time " + a), "t");
            root.StartFmTg(3, (a, b) => got.Add("frames"));
            // Trace at 0.3 s per Update: after two updates (0.6 s, 2 frames) nothing has fired;
            // the third (0.9 s, 3 frames) fires the frame trigger; the fourth (1.2 s) fires the
            // one-second trigger.
            for (int i = 0; i < 2; i++) root.Update(0.3f);
            Assert.Empty(got);
            root.Update(0.3f);
            Assert.Equal(new[] { "frames" }, got);
            root.Update(0.3f);
            Assert.Equal(new[] { "frames", "time t" }, got);
            // A further update adds nothing, so each trigger is expected to fire only once.
            root.Update(1f);
            Assert.Equal(2, got.Count);
        }

        [Fact]
        public void Tables_RankByStarAndMissingRows()
        {
            var common = new GameCommon();
            // Negative star counts are expected to give the same row as 0; stars 1 and 2 share a
            // row that differs from 0 and from 3.
            Assert.Equal(common.GetRankRowByStar(-5).id, common.GetRankRowByStar(0).id);
            Rank_Row bronze = common.GetRankRowByStar(1);
            Assert.NotEqual(common.GetRankRowByStar(0).id, bronze.id);
            Assert.Equal(bronze.id, common.GetRankRowByStar(2).id);
            Assert.NotEqual(bronze.id, common.GetRankRowByStar(3).id);
            Assert.Null(common.Text_Table.GetRowById(-1));
            // The expected codes: -1 for a name that is a single space, -2 for "a name", 0 for
            // "alice".
            Assert.Equal(-1, common.CanUseName(" "));
            Assert.Equal(-2, common.CanUseName("a name"));
            Assert.Equal(0, common.CanUseName("alice"));
        }

        [Fact]
        public void TcpManager_SendsARequestAndDispatchesTheReplyOnUpdate()
        {
            var server = new GameServer.Server();
            server.Start(19751, 19752, AppContext.BaseDirectory + "Data");
            try
            {
                var tcp = new TcpNetWorkManager();
                Login_Res res = null;
                tcp.EventMsgPool.AddEvent((uint)NetMsgEnum.Login_Res, (msg, o) => res = msg.Deserialize<Login_Res>());
                tcp.Connect("127.0.0.1", 19751);
                tcp.SendLockMsg(MsgBase.CreateMsgBase(NetMsgEnum.ETC_Login_Req, new Login_Req { MAccount = "carol" }));
                // The reply may already be in, but the handler has not run yet: the test expects
                // replies to be dispatched only from Update.
                System.Threading.Thread.Sleep(300);
                Assert.Null(res);
                // Polls Update every 20 ms, for at most 500 rounds (about 10 s), and stops as soon
                // as the handler has filled res.
                for (int i = 0; i < 500 && res == null; i++)
                {
                    System.Threading.Thread.Sleep(20);
                    tcp.Update();
                }
                Assert.Equal(1, res.MResult);
                Assert.Equal("carol", res.MUserDataMsg.Name);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
