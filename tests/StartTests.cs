/*
 * Starts a GameSession and checks the start-up and log-in flow through its log lines and rendered
 * screen. It covers the lobby after a named log-in, the guest name for an empty account, a
 * replaced entrance procedure, and server pushes that force another log-in. Waits after a push
 * start from a LineCount taken before it, so earlier identical lines do not count.
 */
using System.Text.RegularExpressions;
using GameMain;
using GameMain.Msg;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start, the log-in to the lobby, Procedure_Test.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void Login_FillsSyncData_AndOpensTheLobby()
        {
            using (var game = new GameSession())
            {
                // Waits for the hot fix to start before reading the screen.
                Assert.True(game.WaitFor("HotFixMain Start"), game.Output);
                Assert.Contains("Login_Window", game.Show());
                game.Login("alice");
                // The log-in is followed by a time request to the server.
                Assert.True(game.WaitFor("send ETC_GetTime_Req"), game.Output);
                // the bag, then the rank mail's 200 gold
                string screen = game.ShowWhen("text_gold [Text] \"1200\"");
                Assert.Contains("text_name [Text] \"alice\"", screen);
                Assert.Contains("text_rank [Text] \"Silver\"", screen);
                // the rank mail's rewards and the guide for a new player
                Assert.Contains("AlertGetProp_Window", screen);
                Assert.Contains("MainGuild_Window", screen);
                Assert.DoesNotContain("Login_Window", screen);
            }
        }

        [Fact]
        public void Login_WithEmptyAccount_UsesTheSdkGuestAccount()
        {
            using (var game = new GameSession())
            {
                Assert.True(game.WaitFor("HotFixMain Start"), game.Output);
                // Log-in is clicked with nothing typed; the step ends when the login window is
                // destroyed, and the shown name then begins with guest.
                game.Do("click bt_login", "DestroyUI Login_Window");
                Assert.Contains("text_name [Text] \"guest", game.Show());
            }
        }

        [Fact]
        public void ProcedureTest_AsEntrance_OpensTestWindow()
        {
            // The config text is edited before start, so Procedure_Test replaces
            // Procedure_MainMenu as the entrance.
            using (var game = new GameSession(config => config.Replace("Procedure_MainMenu", "Procedure_Test")))
            {
                Assert.True(game.WaitFor("HotFixMain Start"), game.Output);
                Assert.Contains("Test_Window", game.Show());
            }
        }

        [Fact]
        public void ServerPushes_NeedLoginAndLoginError_AreHandled()
        {
            using (var game = new GameSession())
            {
                game.Login("alice");
                // any other error logs in again with the stored account
                int from = game.LineCount;
                game.Server.Push(NetMsgEnum.NeedLogin_Msg, new NeedLogin_Msg { MError = 0 });
                // A zero error counts as any other error: the client sends Login_Req again and
                // receives a reply.
                Assert.True(game.WaitFor("send Login_Req", 10, from), game.Output);
                Assert.True(game.WaitFor("recv Login_Res", 10, from), game.Output);
                // a server error on log-in shows alert 21
                from = game.LineCount;
                game.Server.Push(NetMsgEnum.Login_Res, new Login_Res { MResult = -3 });
                Assert.True(game.WaitFor("recv Login_Res", 10, from));
                Assert.Contains("Server error, please try again later.", game.Show());
                // a bad account returns to the login window
                game.Server.Push(NetMsgEnum.NeedLogin_Msg, new NeedLogin_Msg { MError = (int)EnumNeedLogin.ErrAccount });
                Assert.True(game.WaitFor("recv NeedLogin_Msg", 10, from), game.Output);
                string screen = game.Show();
                Assert.Contains("Login_Window", screen);
                Assert.DoesNotContain("GameHall_Window", screen);
                // logging in again shows one lobby, with its data
                from = game.LineCount;
                game.Login("alice");
                // The second log-in gets a longer wait than the default.
                Assert.True(game.WaitFor("DestroyUI Login_Window", 20, from), game.Output);
                screen = game.Show();
                // Exactly one lobby window, so logging in again after returning to the login
                // window does not add a second.
                Assert.Single(Regex.Matches(screen, "GameHall_Window"));
                Assert.Contains("text_name [Text] \"alice\"", screen);
            }
        }
    }
}
