/*
 * Drives the client through GameSession to cover the matching book, room setup, searches, rounds,
 * results and a lost server link. The Lobby helper starts every session from the same point: it
 * rewrites the round length in the config text, logs in and waits for the 1200 gold. OpenBook,
 * Match, CloseRankPanel, Wait and Since wrap the common command sequences. Like the tests, they
 * record LineCount before a step so that later WaitFor or Since checks cover only the new output.
 * A match is followed by checking which transport logged GameOver_Req, Kcp for a room or Tcp for
 * the main server, and which result and settlement windows appear.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The matching book, room password, rank rules, search, room, game over, settlement, guide match, disconnect.
    /// </summary>
    public class MatchTests
    {
        /// <summary>
        /// The default "5" replaces the text with itself, so the config keeps its own round length.
        /// "0.1" and "15" give the short and long round tests.
        /// </summary>
        private static GameSession Lobby(string roundSeconds = "5")
        {
            var game = new GameSession(c => c.Replace("\"Round_Seconds\": 5", "\"Round_Seconds\": " + roundSeconds));
            game.Login("bob");
            // Waiting for the 1200 gold label means login and the rank mail's gold have reached
            // the screen before a test begins.
            game.ShowWhen("text_gold [Text] \"1200\"");
            return game;
        }

        /// <summary>Opens the book from the lobby button n (1 casual, 2 friend, 3 ranked); returns the screen once it is open.</summary>
        private static string OpenBook(GameSession game, int n)
        {
            // The button path is built from n, so n must be 1, 2 or 3 to name a lobby button that
            // exists.
            game.Do("click go_up/go_maching" + n + "/bt_up" + n, "Play SoundEft 6304");
            // The extra 1.5 s wait lets the book finish opening before the screen is taken.
            game.Send("wait 1.5");
            return game.Show();
        }

        private static string Wait(GameSession game, double seconds)
        {
            // The game is only told to wait, so this returns the screen as it stands after that
            // time.
            game.Send("wait " + seconds);
            return game.Show();
        }

        /// <summary>Taps the rank panel's background until the won settlement shows: taps count once the star animation has ended.</summary>
        private static void CloseRankPanel(GameSession game)
        {
            // The starting line is taken before the first tap, so the sound is matched only if it
            // comes after the panel was tapped.
            int from = game.LineCount, taps = 0;
            // Each pass taps once and then allows up to 1 s for the sound. The loop stops at the
            // sound or after 10 taps, whichever comes first.
            do game.Send("click img_bk");
            while (!game.WaitFor("Play SoundEft 6305", 1, from) && ++taps < 10);
            // If the sound follows the third tap, the loop leaves with taps at 2 and the test
            // passes. If even the tenth tap is missed, taps reaches 10 and the assertion fails
            // with the whole output shown.
            Assert.True(taps < 10, game.Output);
        }

        private static string Since(GameSession game, int from)
        {
            // Splitting the output on newlines and skipping from lines only works if LineCount
            // counts lines the same way.
            return string.Join("\n", game.Output.Split('\n').Skip(from));
        }

        /// <summary>Searches with the button and waits until the round's result is sent.</summary>
        private static void Match(GameSession game, string button, string send = "[Kcp] send GameOver_Req")
        {
            // The line count is taken before the click, so the 30 s wait below cannot match a
            // GameOver_Req left from an earlier round.
            int from = game.LineCount;
            game.Do("click " + button, "recv CreateRoom_Req");
            Assert.True(game.WaitFor(send, 30, from), game.Output);
        }

        [Fact]
        public void Book_ShowsModeTypesAndSkins_SelectsAndCloses()
        {
            using (var game = Lobby())
            {
                string book = OpenBook(game, 1);
                Assert.Contains("MatchingMask_Window", book);
                Assert.Contains("relax", book);
                Assert.Contains("bt_search1", book);
                Assert.DoesNotContain("bt_search2", book);
                Assert.Contains("cell_sm3 [SelectMode_Cell]\n                bt_bk [Button]\n                img_icon [Image] sprite=GameLogo_4", book);
                // only the slots of game 1's two skins show: skin 1 owned, skin 2 locked (banner)
                Assert.Equal(2, Regex.Matches(book, "item\\d+ \\[Image\\]").Count);
                Assert.Contains("img_icon [Image] sprite=Skin_1\n                  img_duihao", book);
                Assert.Contains("img_icon [Image] sprite=Skin_2\n                  img_jiaodai", book);
                // Cell 1 switches the book to type 2, which is logged as "select 2" and later
                // shows Skin_3.
                game.Do("click cell_sm1/bt_bk", "select 2");
                // the same type again and the close button are ignored while the switch is locked
                int from = game.LineCount;
                game.Send("click cell_sm1/bt_bk");
                game.Do("click bt_close", "Play SoundEft 6300");
                Assert.Contains("Matching_Window", Wait(game, 1));
                // During the switch, neither the repeated type click nor the close may log any
                // selection, and the book must still be open after 1 s.
                Assert.DoesNotContain("select", Since(game, from));
                Assert.Contains("sprite=Skin_3", game.Show());
                // Picking slot 0 of the new type logs "Select3". After the 2 s wait the close
                // button works again.
                game.Do("click item0/bt_bk", "Select3");
                Wait(game, 2);
                game.Do("click bt_close", "Play SoundEft 6304");
                string lobby = Wait(game, 2);
                // The book's left panel and its mask must both be gone from the lobby.
                Assert.DoesNotContain("Matching_Window(Clone) [Canvas]\n      left", lobby);
                Assert.DoesNotContain("MatchingMask_Window", lobby);
            }
        }

        [Fact]
        public void FriendBook_ShowsPassword_PaidSearchChecksPasswordAndGold()
        {
            // no rank mail: the skin leaves no gold
            using (var game = GameSession.WithPlayer("\"m_mail_type\": 1", "\"m_mail_type\": -1"))
            {
                game.Login("bob");
                string book = OpenBook(game, 2);
                Assert.Contains("text_pwd [Text] \"No password\"", book);
                // A friend search costs 150 gold, as the book states.
                Assert.Contains("text_jinbi [Text] \"150\"", book);
                game.Do("click bt_search2", "Play SoundEft 6300");
                // A search without a password must stop at this prompt.
                Assert.Contains("Please set a room password first.", game.Show());
                game.Do("click bt_pwd", "Play SoundEft 6300");
                game.Send("type ipf_pwd 1234");
                game.Do("click RoomPwd_Window(Clone)/img_ban/bt_confirm", "Play SoundEft 6301");
                Assert.Contains("text_pwd [Text] \"Password: 1234\"", Wait(game, 1));
                // spend the gold in the skin shop: a paid search then shows alert 10
                game.Send("click go_up/bt_propshop");
                game.Send("click taggroup_right/item2/bt_bk");
                game.Send("click Content/item(Clone)/bt_bk");
                game.Send("click img_ban/bt_buy");
                // Buying the skin spends the gold. The friend search below then fails on its cost
                // alone.
                game.Do("click SecondaryConfirm_Buy_Window(Clone)/img_ban/bt_confirm", "recv s2crPropshopbuyres");
                game.Do("click bt_search2", "Play SoundEft 6300");
                string screen = game.Show();
                Assert.Contains("Not enough gold or diamonds.", screen);
                // The whole output is checked, so no matching request may have been sent at any
                // point in the session.
                Assert.DoesNotContain("send EnterMatching_Req", game.Output);
            }
        }

        [Fact]
        public void RankBook_RankInfoShowsTheRules()
        {
            using (var game = Lobby())
            {
                Assert.Contains("text_rank [Text] \"Silver\"", OpenBook(game, 3));
                game.Do("click bt_rankinfo", "Play SoundEft 6304");
                // The rules text is matched only up to "Ranks:", so the rank list after it can
                // change without breaking the test.
                Assert.Contains("text_des [Text] \"Win a ranked match to gain a star, lose one to lose a star.\\nRanks:", game.Show());
                game.Do("click RankInfoHelp_Window(Clone)/img_ban/bt_cha", "Play SoundEft 6300");
                Assert.DoesNotContain("RankInfoHelp_Window", Wait(game, 0.5));
            }
        }

        [Fact]
        public void Search_CancelCloses_RoomMatchSettles_ConfirmReturnsToLobby()
        {
            // a room that opens 8 s after the confirm: the match starts 1 s before the confirm's 10 s are up, the versus shows 1 s after
            using (var game = GameSession.WithData("Server.json", "\"room_seconds\": 0.5", "\"room_seconds\": 8"))
            {
                game.Login("bob");
                game.ShowWhen("text_gold [Text] \"1200\"");
                OpenBook(game, 1);
                // The first search is cancelled, which must close the search window within 2 s.
                game.Do("click bt_search1", "recv EnterMatching_Res");
                Assert.Contains("text_name [Text, UIEft_TVName] \"Searching...\"", game.Show());
                game.Do("click bt_cancle", "recv ExitMatching_Res");
                Assert.DoesNotContain("BeginSearch_Window", Wait(game, 2));
                game.Do("click bt_search1", "recv ConfirmMatching_Req");
                // After the confirm request arrives, cancel is disabled.
                game.Do("click bt_cancle", "button bt_cancle is not interactable");
                // The versus screen may take up to 20 s to show, which covers the 8 s room delay
                // plus the confirm countdown.
                game.ShowWhen("img_vs", 20);
                Assert.True(game.WaitFor("[Kcp] send GameOver_Req", 30), game.Output);
                string output = game.Output;
                // A room match is expected to log its room and game messages over Kcp.
                Assert.Contains("[Kcp] recv NeedEnterRoom_Req", output);
                Assert.Contains("Already .create Procedure_Game", output);
                Assert.True(game.WaitFor("GameOver_Res1"), game.Output);
                Assert.True(game.WaitFor("send MakeSettlement_Res"), game.Output);
                Assert.Contains("text_name [Text, UITransitionEffect] \"Silver\"", Wait(game, 2));
                // the star won lights one of Silver's five
                Assert.Single(Regex.Matches(game.ShowWhen("img_star1 [Animator] liang"), "img_star\\d \\[Animator\\] liang"));
                CloseRankPanel(game);
                string reward = Wait(game, 3);
                Assert.Contains("text_gold [Text] \"Gold: +100\"", reward);
                Assert.Contains("text_name [Text] \"Robot\"", reward);
                Assert.Contains("sprite=Stamp_Victory", reward);
                game.Do("click img_ban/bt_confirm", "Play BkMusic 6000");
                string lobby = Wait(game, 1);
                // 1200 plus the 100 gold won gives 1300 on returning to the lobby.
                Assert.Contains("text_gold [Text] \"1300\"", lobby);
                Assert.Contains("bt_search1", lobby);
                Assert.DoesNotContain("JieSuan_Window", lobby);
            }
        }

        [Fact]
        public void RankedSearch_ShortServerGoldCloses_MainServerMatchSettlesOverTcp()
        {
            using (var game = Lobby())
            {
                // the rank mail's gold is in the record first; then the GM tool empties the record's gold
                Assert.True(game.WaitFor("Read Success"), game.Output);
                game.Send("click go_up/bt_gm");
                game.Send("type img_ban/ipf_id 10086");
                game.Send("type go_gold/ipf_nub 0");
                game.Do("click go_gold/bt_confirm", "recv SC_Gold");
                game.Send("click img_ban/bt_cancle");
                OpenBook(game, 3);
                game.Do("click bt_search2", "recv CreateRoom_Req");
                // With no gold, the search is refused after the room request. The window then
                // closes without any Kcp connection being made.
                Assert.True(game.WaitFor("OnCloseUI"), game.Output);
                Assert.DoesNotContain("[Kcp] connect", game.Output);
                game.Send("click go_up/bt_gm");
                game.Send("type img_ban/ipf_id 10086");
                game.Send("type go_gold/ipf_nub 1000");
                game.Do("click go_gold/bt_confirm", "recv SC_Gold");
                game.Send("click img_ban/bt_cancle");
                // cell_sm3 switches to type 4, which plays on the main server, so GameOver_Req
                // goes over Tcp.
                game.Do("click cell_sm3/bt_bk", "select 4");
                // The 2.6 s wait lets the type switch finish before searching.
                Wait(game, 2.6);
                Match(game, "bt_search2", "[Tcp] send GameOver_Req");
                Assert.True(game.WaitFor("send MakeSettlement_Res"), game.Output);
                // No Kcp line may appear at any point in the session.
                Assert.DoesNotContain("[Kcp]", game.Output);
                CloseRankPanel(game);
                Wait(game, 1);
                game.Do("click img_ban/bt_confirm", "Play BkMusic 6000");
                // 1200 - 150 (failed room) - 150 + 100
                Assert.Contains("text_gold [Text] \"1000\"", Wait(game, 1));
            }
        }

        [Fact]
        public void ShortRound_IsClientDataError_InRoomAndOnMainServer()
        {
            using (var game = Lobby("0.1"))
            {
                OpenBook(game, 1);
                // With 0.1 s rounds, the room is expected to judge the round too short: result 3,
                // with the replay sent under code 3.
                Match(game, "bt_search1");
                Assert.True(game.WaitFor("GameOver_Res3"), game.Output);
                Assert.True(game.WaitFor("SendReplayData 3"), game.Output);
                Assert.Contains("PromptClientDataError_Window", game.Show());
                // no settlement: the drop window follows
                Assert.Contains("InGameDrops_Window", Wait(game, 5.5));
                game.Do("click InGameDrops_Window(Clone)/img_ban/bt_confirm", "Play BkMusic 6000");
                game.Send("click PromptClientDataError_Window(Clone)/img_ban/bt_confirm");
                Assert.Contains("bt_search1", Wait(game, 1));
                game.Do("click cell_sm3/bt_bk", "select 4");
                Wait(game, 2.6);
                // The same short round on the main server sends its replay with -1 and still opens
                // no settlement.
                Match(game, "bt_search1", "[Tcp] send GameOver_Req");
                Assert.True(game.WaitFor("SendReplayData -1"), game.Output);
                string screen = game.Show();
                Assert.Contains("PromptClientDataError_Window", screen);
                Assert.DoesNotContain("JieSuan_Window", screen);
                game.Do("click PromptClientDataError_Window(Clone)/img_ban/bt_confirm", "Play BkMusic 6000");
            }
        }

        [Fact]
        public void LongRound_OpponentEscaped()
        {
            // With 15 s rounds, the opponent's leaving is expected to give result 2.
            using (var game = Lobby("15"))
            {
                OpenBook(game, 1);
                Match(game, "bt_search1");
                Assert.True(game.WaitFor("GameOver_Res2"), game.Output);
                Assert.True(game.WaitFor("send MakeSettlement_Res"), game.Output);
                string screen = game.Show();
                Assert.Contains("OpponentEscape_Window", screen);
                // The escape alert and the settlement are both on screen, and closing the alert
                // leaves the settlement.
                Assert.Contains("JieSuan_Window", screen);
                game.Do("click OpponentEscape_Window(Clone)/img_ban/bt_confirm", "Play SoundEft 6300");
                Assert.DoesNotContain("OpponentEscape_Window", Wait(game, 0.5));
            }
        }

        [Fact]
        public void GuideMatch_AsksConfirmation_PlaysAndReturnsToLobby()
        {
            using (var game = Lobby())
            {
                OpenBook(game, 1);
                game.Send("click bt_guild");
                // The tutorial's confirm text names game 1.
                Assert.Contains("text_des [Text] \"Play the Game 1 tutorial?\"", game.Show());
                int from = game.LineCount;
                game.Do("click SecondaryConfirm_Text_Window(Clone)/img_ban/bt_confirm", "Play SoundEft 6301");
                // After the confirm, the hall must be gone within 1 s.
                Assert.DoesNotContain("GameHall_Window", Wait(game, 1));
                // Both waits start from the confirm, so the round end and the lobby music are
                // matched only from the tutorial run.
                Assert.True(game.WaitFor("Round over", 10, from), game.Output);
                Assert.True(game.WaitFor("Play BkMusic 6000", 5, from), game.Output);
                string lobby = Wait(game, 1);
                Assert.Contains("GameHall_Window", lobby);
                Assert.Contains("bt_search1", lobby);
                // types 3 and 4 have no guide
                game.Do("click cell_sm2/bt_bk", "select 3");
                game.Send("click bt_guild");
                Assert.DoesNotContain("SecondaryConfirm_Text_Window(Clone)", Wait(game, 0.3));
            }
        }

        [Fact]
        public void TcpDropInLobby_ShowsAlertNet()
        {
            using (var game = Lobby())
            {
                Assert.DoesNotContain("Alert_Net_Window", game.Show());
                // Stopping the test server ends the Tcp link. The client must log the close and
                // show the network alert within 1 s.
                game.Server.Stop();
                Assert.True(game.WaitFor("[Tcp] closed"), game.Output);
                Assert.Contains("Alert_Net_Window", Wait(game, 1));
            }
        }
    }
}
