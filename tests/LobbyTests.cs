/*
 * Drives the game client through a GameSession and checks the lobby and profile windows against
 * the text of screen dumps and log lines. Each test starts a session, sometimes with player or
 * server data changed by text replacement, and logs in. It then alternates commands such as
 * clicks, typing and waits with waits for expected text. A LineCount taken before a command lets
 * WaitFor search only the output written after that command. Server.Push injects server replies
 * that carry failure codes, so the error alerts can be checked on demand. Gold and Diamond end
 * just before a label's value, so appending a number and a closing quote matches one exact amount.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using GameMain;
using GameMain.Msg;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The lobby and the profile windows (head, name, settings, guide, gift box, rank mail).
    /// </summary>
    public class LobbyTests
    {
        /// <summary>
        /// The dump prefix of the lobby's gold label: the button line, a newline with its
        /// indentation, then the text line up to the opening quote of the value.
        /// </summary>
        private const string Gold = "bt_gold [Button]\n          text_gold [Text] \"";
        /// <summary>
        /// The diamond button reuses a label named text_gold, so only the button name differs from
        /// Gold.
        /// </summary>
        private const string Diamond = "bt_daimond [Button]\n          text_gold [Text] \"";

        [Fact]
        public void Lobby_ShowsThePlayer_LocksModes_AndItsButtonsWork()
        {
            // The first pair of strings changes the guide field from 0 to 3, which is why no guide
            // window is expected. The second pair removes 2 from a list, matching mode 2 showing
            // as locked below.
            using (var game = GameSession.WithPlayer("\"beginner_gd\": 0", "\"beginner_gd\": 3", "[ 1, 2, 3 ]", "[ 1, 3 ]"))
            {
                game.Login("alice");
                // the server pushes the bag with the rank mail's 10 diamonds
                game.ShowWhen(Diamond + "110\"");
                // Waiting for "ms\"" holds the screen until the ping label has had at least one
                // round trip to display.
                string screen = game.ShowWhen("ms\"");
                Assert.Matches("text_ping \\[Text, UIPingText\\] \"\\d+ms\"", screen);
                Assert.Contains("text_name [Text] \"alice\"", screen);
                Assert.Contains("img_icon [Image] sprite=Head_1", screen);
                Assert.Contains("img_border [Image] sprite=Border_100", screen);
                Assert.Contains("text_rank [Text] \"Silver\"", screen);
                Assert.Contains(Diamond + "110\"", screen);
                // mode 2 is not open: grey, ribbon shown, button off; a finished guide is not shown again
                Assert.Contains("bt_up2 [Button, Image] (not interactable)", screen);
                // Exactly one ribbon is expected, because only the one locked mode carries it.
                Assert.Single(Regex.Matches(screen, "img_jiaodai"));
                Assert.DoesNotContain("MainGuild_Window", screen);
                // Clicking a button that is not interactable is expected to log that fact rather
                // than do anything.
                game.Do("click bt_up2", "is not interactable");
                game.Do("click go_men", "Play SoundEft 6317");
                game.Do("click bt_gm", "width:1920height:1080");
                // Four windows are opened in a row without waiting, and the assertion that follows
                // expects all four still to be open together with PersonalInfo_Window.
                foreach (string bt in new[] { "bt_setting", "bt_propshop", "bt_giftbox", "go_up/go_head" }) game.Send("click " + bt);
                screen = game.ShowWhen("PersonalInfo_Window");
                foreach (string wd in new[] { "GameSetting", "PropShop", "GiftBox", "GmTool" }) Assert.Contains(wd + "_Window", screen);
                // the sample settlement sets 2 stars: every rank view follows
                game.Send("click bt_jiesuan");
                screen = game.ShowWhen("JieSuan_Window");
                Assert.Contains("text_rank [Text] \"Bronze\"", screen);
                // No "Silver" may remain anywhere on screen, so every rank label, not just one,
                // must have changed to Bronze.
                Assert.DoesNotContain("Silver", screen);
                // gold and diamonds fly in from 100 to 2000 and the bar follows the bag
                game.Send("click bt_rank");
                // Show is taken right after the click, so it catches the flying diamond clones
                // before the final totals settle.
                Assert.Contains("img_diamond(Clone)", game.Show());
                game.ShowWhen(Gold + "2000\"");
                game.ShowWhen(Diamond + "2000\"");
            }
        }

        [Fact]
        public void LobbyGoldAndDiamond_OpenTheGoldShopOnTheirTab()
        {
            using (var game = new GameSession())
            {
                game.Login("alice");
                // The log line is expected straight from the click and shows that the shop opens
                // on the gold tab. The screen check below then proves that the diamond tab stays
                // hidden.
                game.Do("click go_up/bt_gold", "StartGoldShop3");
                string screen = game.Show();
                Assert.Contains("go_svgold", screen);
                Assert.DoesNotContain("go_svdiamond", screen);
                game.Do("click GoldShop_Window(Clone)/img_ban/bt_cha", "Play SoundEft 6301");
                // The gold shop is closed first, so the window that appears next comes from the
                // diamond button alone.
                game.Send("click go_up/bt_daimond");
                screen = game.ShowWhen("GoldShop_Window");
                Assert.Contains("go_svdiamond", screen);
                Assert.DoesNotContain("go_svgold", screen);
            }
        }

        [Fact]
        public void PersonalInfo_Rename_FirstFreeThen200Diamonds()
        {
            // The starting diamonds become 250. The login bag then shows 260 below, 250 plus the
            // rank mail's 10.
            using (var game = GameSession.WithPlayer("\"diamond\": 100", "\"diamond\": 250"))
            {
                game.Login("alice");
                game.ShowWhen(Diamond + "260\"");
                game.Do("click go_up/go_head", "Play SoundEft 6314");
                string screen = game.Show();
                Assert.Contains("text_id [Text] \"ID:10086\"", screen);
                game.Do("click bt_changename", "Play SoundEft 6300");
                screen = game.Show();
                Assert.Contains("text_alert [Text, UIDissolve] \"Your first name change is free.\"", screen);
                // The cost label reads 0 for the free first change.
                Assert.Contains("text_nub [Text] \"0\"", screen);
                game.Send("click go_group/bt_confirm");
                // An empty input must give a prompt of its own before any format check.
                game.ShowWhen("Please enter a name.");
                // The space and the "!" break the letters, digits or underscores rule, so the
                // format error is expected.
                game.Send("type ipf_name bad name!");
                game.Send("click go_group/bt_confirm");
                game.ShowWhen("A name has at most 12 letters, digits or underscores.");
                game.Send("type ipf_name Alice_2");
                game.Do("click go_group/bt_confirm", "recv ChangeNameRes");
                screen = game.ShowWhen("Name changed.");
                Assert.DoesNotContain("ChangeName_Window", screen);
                // Two matches are expected: the lobby's name label and the profile window's, both
                // updated from the one reply.
                Assert.Equal(2, Regex.Matches(screen, "text_name \\[Text\\] \"Alice_2\"").Count);
                // the second costs 200 of the 250 diamonds
                game.Send("click bt_changename");
                Assert.Contains("text_nub [Text] \"200\"", game.ShowWhen("ChangeName_Window"));
                game.Send("type ipf_name Bob");
                game.Do("click go_group/bt_confirm", "recv ChangeNameRes");
                screen = game.ShowWhen("text_name [Text] \"Bob\"");
                // 260 minus the 200 paid for the rename leaves 60.
                Assert.Contains(Diamond + "60\"", screen);
                // the third: too few diamonds, nothing sent
                game.Send("click bt_changename");
                game.Send("type ipf_name Carl");
                // The line count is taken before the confirm, so the check below sees only what
                // this third attempt logs.
                int from = game.LineCount;
                game.Send("click go_group/bt_confirm");
                game.ShowWhen("Not enough gold or diamonds.");
                // With 60 diamonds against a price of 200, no request may appear within 0.5 s
                // after the click.
                Assert.False(game.WaitFor("send ChangeNameReq", 0.5, from));
                // A pushed failure reply is expected to show its raw result code in the alert
                // text.
                game.Server.Push(NetMsgEnum.ChangeNameRes, new ChangeName_Res { MResult = -4 });
                game.ShowWhen("Change failed, code -4");
            }
        }

        [Fact]
        public void ChangeHead_ChoosesOwnedHeadAndBorder()
        {
            // The bag list is replaced with one holding three items, which gives the "2/4"
            // collection count checked below.
            using (var game = GameSession.WithPlayer("{ \"id\": 500, \"nub\": 1 }", "{ \"id\": 500, \"nub\": 1 }, { \"id\": 302, \"nub\": 1 }, { \"id\": 501, \"nub\": 1 }"))
            {
                game.Login("alice");
                game.Send("click go_up/go_head");
                game.Do("click bt_changehead", "Play SoundEft 6304");
                Assert.Contains("text_shouji [Text] \"2/4\"", game.Show());
                // a locked head and the head in use send nothing
                int from = game.LineCount;
                // Cell 3 is the locked head and cell 1 the head in use. Neither may lead to a
                // ChangeHeadReq, even after confirm.
                game.Send("click 3:sv_head/Viewport/Content/item(Clone)/bt_bk");
                game.Send("click 1:sv_head/Viewport/Content/item(Clone)/bt_bk");
                game.Do("click img_ban/bt_confirm", "Play SoundEft 6301");
                Assert.False(game.WaitFor("send ChangeHeadReq", 0.5, from));
                game.Send("click 2:sv_head/Viewport/Content/item(Clone)/bt_bk");
                Assert.Contains("img_duigou [Image, Animator] appear", game.Show());
                game.Do("click img_ban/bt_confirm", "recv ChangeHeadRes");
                // The new head must show twice, on the lobby icon and on the profile icon.
                Assert.Equal(2, Regex.Matches(game.ShowWhen("sprite=Head_2"), "img_icon \\[Image\\] sprite=Head_2").Count);
                // the ticked cell's tick is gone when the window opens again
                game.Do("click bt_changehead", "Play SoundEft 6304");
                Assert.DoesNotContain("img_duigou [Image, Animator] appear", game.Show());
                // Head cell 2 is picked again, and border cell 2 is added, so this confirm changes
                // only the border.
                game.Send("click item2/bt_bk");
                game.Send("click 2:sv_border/Viewport/Content/item(Clone)/bt_bk");
                game.Do("click img_ban/bt_confirm", "recv ChangeHeadRes");
                // Border_101 must appear twice, once in each place the border is drawn.
                Assert.Equal(2, Regex.Matches(game.ShowWhen("sprite=Border_101"), "sprite=Border_101").Count);
                game.Server.Push(NetMsgEnum.ChangeHeadRes, new ChangeHead_Res { MResult = -2 });
                game.ShowWhen("Change failed, code -2");
            }
        }

        [Fact]
        public void Settings_StopMusicAndSound_AndANewStartReadsThemBack()
        {
            using (var game = new GameSession())
            {
                game.Login("alice");
                game.Send("click bt_setting");
                // Turning music off is expected to log "[Log] True".
                game.Do("click go_group/bt_music", "[Log] True");
                game.Do("click go_group/bt_sound", "Play SoundEft 6301");
                int from = game.LineCount;
                game.Send("click go_men");
                // Closing the settings window writes the settings file, and the log line gives its
                // path.
                game.Do("click go_group/bt_cha", "SaveSettingData");
                // A timeout of 0 checks only the output already present. Clicking go_men normally
                // plays a sound, so its absence proves sound is off.
                Assert.False(game.WaitFor("Play SoundEft", 0, from));
                string setting = Regex.Match(game.Output, "SaveSettingData (.*)").Groups[1].Value;
                // The folder two levels above the settings file is taken as the player's folder,
                // where Player.dll is expected.
                string dir = Path.GetDirectoryName(Path.GetDirectoryName(setting));
                game.Send("quit");
                // the player again in the same folder: no music at the start
                var player = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(dir, "Player.dll") + "\"")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    WorkingDirectory = dir,
                });
                player.StandardInput.WriteLine("wait 3");
                // Closing stdin after "wait 3" lets the player run its commands and then end.
                player.StandardInput.Close();
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // child process while the test waits for it to exit.
                string output = player.StandardOutput.ReadToEnd();
                player.WaitForExit();
                Assert.Contains("HotFixMain Start", output);
                // The new process must reach its start log yet never play background music, so the
                // saved setting was read back on start.
                Assert.DoesNotContain("Play BkMusic", output);
            }
        }

        [Fact]
        public void Guide_RunsItsStepsInOrder()
        {
            using (var game = new GameSession())
            {
                game.Login("alice");
                game.ShowWhen("Let me show you around.");
                game.ShowWhen("Tap Relax Match to open the match book.");
                game.Send("wait 0.6");
                game.Send("click go_maching1/bt_up1");
                // The guide's texts must appear in this order, because each ShowWhen waits for its
                // text before the next one starts waiting.
                foreach (string text in new[] { "In the book you choose", "Each game has its own skins", "Press Start", "First try the tutorial" })
                {
                    game.ShowWhen(text);
                }
                // the guide's buttons: bt_guild in the book, then the confirm of its dialog
                game.Send("click relax/bt_guild");
                game.ShowWhen("SecondaryConfirm_Text_Window");
                game.Do("click SecondaryConfirm_Text_Window(Clone)/img_ban/bt_confirm", "send CS_SetGuild_Req");
                // The guide field's change to 3 is logged only once the confirm has sent
                // CS_SetGuild_Req.
                Assert.True(game.WaitFor("BeginnerGd Change3"), game.Output);
            }
        }

        [Fact]
        public void GiftBox_DailyBoxOnceADay()
        {
            using (var game = new GameSession())
            {
                game.Login("alice");
                game.ShowWhen(Gold + "1200\"");
                game.Send("click bt_giftbox");
                game.ShowWhen("GiftBox_Window");
                // A failure reply is pushed before any click, and the buy button must stay
                // interactable after the alert.
                game.Server.Push(NetMsgEnum.Res_Get_Rank_Reward, new GiftBox_Reward_Res { MResult = -1 });
                Assert.Contains("bt_buy [Button]\n", game.ShowWhen("The gift box could not be opened."));
                game.Do("click go_dailybox/bt_buy", "recv Res_Get_Rank_Reward");
                string screen = game.ShowWhen("Daily gift box");
                Assert.Contains("text_nub [Text] \"x500\"", screen);
                Assert.Contains("bt_buy [Button] (not interactable)", screen);
                // The gold rises from 1200 by the box's 500 to 1700. The longer 15 s timeout gives
                // the fly-in animation time to finish.
                game.ShowWhen(Gold + "1700\"", 15);
                // The diamonds rise from 110 to 120 in the same way.
                game.ShowWhen(Diamond + "120\"", 15);
                // A second click on the same day hits a disabled button.
                game.Do("click go_dailybox/bt_buy", "is not interactable");
            }
        }

        [Fact]
        public void RankMail_IsReadByItsIndex_AndRemoved()
        {
            // A mail of another type that holds 5 of item 100 is placed ahead of the rank mail.
            // This makes the rank mail's list index 1, not 0.
            using (var game = GameSession.WithPlayer("{ \"m_mail_type\": 1,", "{ \"m_mail_type\": -1, \"list_items\": [ { \"id\": 100, \"nub\": 5 } ] },\n      { \"m_mail_type\": 1,"))
            {
                game.Login("alice");
                Assert.True(game.WaitFor("Read Success"), game.Output);
                string screen = game.Show();
                Assert.Contains("text_title [Text] \"Season rank rewards\"", screen);
                Assert.Contains("text_nub [Text] \"x200\"", screen);
                // Showing only the x200 reward and never x5 proves that the mail at the rank
                // mail's own index was read.
                Assert.DoesNotContain("x5\"", screen);
                // the server pushes the bag with the reward
                game.ShowWhen(Gold + "1200\"");
                game.ShowWhen(Diamond + "110\"");
            }
            // no rank mail: nothing is read
            using (var game = GameSession.WithPlayer("\"m_mail_type\": 1", "\"m_mail_type\": -1"))
            {
                game.Login("alice");
                // With the rank mail turned into another type, no ReadEmail_Req may appear within
                // 2 s of login.
                Assert.False(game.WaitFor("ReadEmail_Req", 2), game.Output);
                Assert.DoesNotContain("AlertGetProp_Window", game.Show());
                // the TCP manager pings by itself: the ping label shows the round trip
                Assert.Matches("text_ping \\[Text, UIPingText\\] \"\\d+ms\"", game.ShowWhen("ms\""));
            }
        }
    }
}
