/*
 * Drives the game through a GameSession by text commands and checks the rendered screen text. It
 * covers the skin shop, the gold and diamond shop and the GM tool, each with a success path and
 * then a failed reply pushed straight from the server. Each Server.Push is paired with a LineCount
 * taken just before it, so the following WaitFor only looks at output after the push. The picker
 * test instead runs GameEntry inside this process, presses buttons directly, collects the callback
 * values in a list and resets the player loop at the end.
 */
using System.Collections.Generic;
using GameMain;
using GameMain.Msg;
using Google.Protobuf;
using HotFix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The skin shop, the gold shop, the GM tool and the picker windows.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Sends a click on the given UI path and returns the screen that follows, so one assertion
        /// can check the result of one click.
        /// </summary>
        private static string Click(GameSession game, string path)
        {
            game.Send("click " + path);
            return game.Show();
        }

        [Fact]
        public void SkinShop_FiltersSelectsAndBuysASkin()
        {
            using (var game = new GameSession())
            {
                game.Login("alice");
                // Waits until the gold reads 1200, the balance that the 1000-gold purchase below
                // reduces to 200.
                game.ShowWhen("text_gold [Text] \"1200\"");
                game.Do("click bt_propshop", "Play SoundEft 6304");
                // Buying with no skin selected is rejected before any price or confirm step.
                Assert.Contains("Please choose a skin first.", Click(game, "img_ban/bt_buy"));
                // the tab of game type 3 lists its skin only; selecting it shows it
                string screen = Click(game, "item4/bt_bk");
                Assert.Contains("Game 3 Gold", screen);
                Assert.DoesNotContain("Game 1 Gold", screen);
                Assert.DoesNotContain("sp_display", screen);
                Assert.Contains("sp_display [SkeletonGraphic]", Click(game, "Content/item(Clone)/bt_bk"));
                // The game type 3 skin is refused for lack of funds, and no confirm step opens.
                Assert.Contains("Not enough gold or diamonds.", Click(game, "img_ban/bt_buy"));
                // game type 1: 1000 gold, confirmed, bought
                game.Send("click item2/bt_bk");
                game.Send("click Content/item(Clone)/bt_bk");
                Assert.Contains("text_price [Text] \"1000\"", Click(game, "img_ban/bt_buy"));
                // Confirming sends the purchase, and the step ends once the shop's reply is
                // received; the new-skin popup then shows.
                game.Do("click img_ban/bt_confirm", "recv s2crPropshopbuyres");
                screen = game.Show();
                Assert.Contains("text_title [Text] \"New skin\"", screen);
                Assert.Contains("text_name [Text] \"Game 1 Gold\"", screen);
                // 1200 starting gold minus the 1000 price leaves 200.
                Assert.Contains("text_gold [Text] \"200\"", screen);
                game.Send("click Content/item(Clone)/bt_bk");
                // Selecting the bought skin again is refused, so ownership is taken from the
                // reply.
                Assert.Contains("You already own this skin.", Click(game, "img_ban/bt_buy"));
                // a failed reply
                int from = game.LineCount;
                game.Server.Push(NetMsgEnum.s2crPropshopbuyres, new Buy_Prop_Res { MResult = -3, MPropshopId = 2 });
                Assert.True(game.WaitFor("recv s2crPropshopbuyres", 10, from), game.Output);
                // The negative result code from the reply appears in the message unchanged.
                Assert.Contains("Purchase failed, code -3", game.Show());
            }
        }

        [Fact]
        public void GoldShop_BuysGoldWithDiamonds_AndDiamonds()
        {
            using (var game = new GameSession())
            {
                game.Login("alice");
                game.ShowWhen("text_gold [Text] \"110\"");
                game.Do("click bt_gold", "StartGoldShop3");
                const string gold = "go_svgold/sv_gold/Viewport/Content/item(Clone)/bt_buy";
                // 50 diamonds for 3000 gold, twice: 100 of the 110 diamonds spent
                for (int i = 0; i < 2; i++)
                {
                    Assert.Contains("text_price [Text] \"50\"", Click(game, gold));
                    game.Do("click img_ban/bt_confirm", "recv Buy_Gold_Leq");
                }
                string screen = game.Show();
                Assert.Contains("text_title [Text] \"Purchase complete\"", screen);
                Assert.Contains("text_nub [Text] \"x3000\"", screen);
                // The result shows while the gold tab is open, and the diamond tab is not on
                // screen.
                Assert.DoesNotContain("go_svdiamond", screen);
                // After 2 × 50 = 100 of the 110 diamonds, 10 remain, below the 50 price, so a
                // third buy is refused.
                Assert.Contains("Not enough diamonds.", Click(game, gold));
                // a failed reply
                int from = game.LineCount;
                game.Server.Push(NetMsgEnum.Buy_Gold_Leq, new Buy_Gold_Res { MResult = -2, MGoldshopId = 2 });
                Assert.True(game.WaitFor("recv Buy_Gold_Leq", 10, from), game.Output);
                Assert.Contains("Purchase failed, code -2", game.Show());
                // the gold bar runs
                Assert.True(game.WaitFor("Play SoundEft 6316", 10, from), game.Output);
                // the diamond button opens the diamond tab; diamonds are bought at once
                game.Send("click img_ban/bt_cha");
                game.Send("click bt_daimond");
                // Unlike gold, the diamond offer has no confirm step: the click itself sends the
                // buy and gets the same reply message.
                game.Do("click go_svdiamond/sv_diamond/Viewport/Content/item(Clone)/bt_buy", "recv Buy_Gold_Leq");
                screen = game.Show();
                Assert.Contains("text_nub [Text] \"x300\"", screen);
                Assert.DoesNotContain("go_svgold", screen);
            }
        }

        [Fact]
        public void GmTool_SendsEachSectionForTheTypedId_AndShowsTheReply()
        {
            // Each row names a GM section, the text typed into its field (null when the section
            // has none), the reply message name and an empty reply used as the failure. The reply
            // name must match a NetMsgEnum member for the parse below.
            var sections = new (string Path, string Input, string Reply, IMessage Failed)[]
            {
                ("go_gold", "ipf_nub 5000", "SC_Gold", new Set_Gold_Res()),
                ("go_prop", "ipf_id 202", "SC_Prop", new Set_Prop_Res()),
                ("go_email", "ipf_nub 100,5|101,1", "SC_Add_Mail", new Add_Mail_Res()),
                ("go_rank", "ipf_nub 9", "SC_Set_RankStar", new Set_RankStar_Res()),
                ("go_dailymoney", "ipf_nub 0", "SC_SetDailyLimitMoney", new SetDailyLimitMoney_Res()),
                ("go_guide", "ipf_nub 3", "SC_SetUserGuide", new SetUserGuide_Res()),
                ("go_giftbox", null, "SC_SetGiftBox_Reward", new SetGiftBox_Reward_Res()),
            };
            using (var game = new GameSession())
            {
                game.Login("alice");
                game.Do("click bt_gm", "width:");
                // The player id is typed once and is shared by every section's request.
                game.Send("type img_ban/ipf_id 10086");
                // The prop section's count is filled in here, because its row types the item id
                // instead.
                game.Send("type go_prop/ipf_nub 1");
                foreach (var s in sections)
                {
                    if (s.Input != null) game.Send("type " + s.Path + "/" + s.Input);
                    game.Do("click " + s.Path + "/bt_confirm", "recv " + s.Reply);
                    Assert.Contains("text_alert [Text] \"Sucess\"", game.Show());
                    // a failed reply (result 0)
                    int from = game.LineCount;
                    // Enum.Parse throws if the reply name is not a NetMsgEnum member, which fails
                    // the test at that row.
                    game.Server.Push((NetMsgEnum)System.Enum.Parse(typeof(NetMsgEnum), s.Reply), s.Failed);
                    Assert.True(game.WaitFor("recv " + s.Reply, 10, from), game.Output);
                    // The alert strings are matched exactly as the window writes them.
                    Assert.Contains("text_alert [Text] \"faied\"", game.Show());
                }
                game.Send("click bt_cancle");
                Assert.DoesNotContain("GmTool_Window", game.Show());
            }
        }

        /// <summary>
        /// Finds the path under the window's root. With child above 0 it presses the img_icon of
        /// that child instead, so index 0 cannot be reached this way. It asserts that Button.Press
        /// returned true and reports the path on failure.
        /// </summary>
        private static void Press(UIWindowBase window, string path, int child = 0)
        {
            Transform t = window.UIGo.transform.Find(path);
            Assert.True((child > 0 ? t.GetChild(child).Find("img_icon") : t).GetComponent<Button>().Press(), path);
        }

        /// <summary>
        /// No src/ file opens the pickers or MatchingFree_Window: this test is their caller. It starts the game's
        /// own classes in this process (GameEntry, as the player does; no log-in needed) and opens them through
        /// the hot fix's UIManager.
        /// </summary>
        [Fact]
        public void Pickers_ReportTheChoiceThroughTheCallback_AndClose()
        {
            // Creating the GameEntry object starts the game in this process; the finally block
            // resets the player loop so its state does not carry into later tests.
            new GameObject("GameEntry").AddComponent<GameEntry>();
            try
            {
                // A single 0.03-second tick runs before any window is opened through UIManager.
                PlayerLoop.Tick(0.03f);
                // Collects, in order, every value the pickers report.
                var got = new List<int>();
                var matching = HotFix.UIManager.Instance.OpenUIWindow<ChangeMatchingType_Window>();
                // the tick without a choice only closes
                Press(matching, "bt_duihao");
                Assert.False(matching.GetActive());
                matching = HotFix.UIManager.Instance.OpenUIWindow<ChangeMatchingType_Window>();
                // This callback is set before the choice, so only this second matching window
                // reports.
                matching.SetMatchingType(got.Add);
                Press(matching, "grid/Item2");
                var type = HotFix.UIManager.Instance.OpenUIWindow<ChangeGameType_Window>();
                type.SetSelectAct(got.Add);
                Press(type, "grid/Item2/img_icon");
                Press(type, "bt_duihao");
                var skin = HotFix.UIManager.Instance.OpenUIWindow<ChangeGameSkin_Window>();
                // Game type 2 fills the grid, and its child 2 is pressed through its icon.
                skin.SetGameType(2, got.Add);
                Press(skin, "grid", 2);
                Press(skin, "bt_duihao");
                // a game type with no skins: the tick only closes
                skin = HotFix.UIManager.Instance.OpenUIWindow<ChangeGameSkin_Window>();
                skin.SetGameType(99, got.Add);
                Press(skin, "bt_duihao");
                // Exactly three values: the two tick-only closes add nothing, so the entries come
                // from the matching, type and skin pickers in that order.
                Assert.Equal(new[] { 3, 2, 4 }, got);
                Assert.False(matching.GetActive() || type.GetActive() || skin.GetActive());
                UIWindowBase opened = null;
                // This overload also takes a UI type and a callback, and the callback receives the
                // opened window.
                Assert.True(HotFix.UIManager.Instance.OpenUIWindow<MatchingFree_Window>(GameMain.UI.UIType.Matching, w => opened = w).GetActive());
                Assert.IsType<MatchingFree_Window>(opened);
            }
            finally
            {
                PlayerLoop.Reset();
            }
        }
    }
}
