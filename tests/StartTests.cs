using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 5: the start, the log-in to the lobby, Procedure_Test.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void Login_FillsSyncData_AndOpensTheLobby()
        {
            using (var game = new GameSession())
            {
                Assert.True(game.WaitFor("HotFixMain Start"), game.Output);
                Assert.Contains("Login_Window", game.Show());
                game.Login("alice");
                Assert.True(game.WaitFor("send ETC_GetTime_Req"), game.Output);
                Assert.True(game.WaitFor("Read Success"), game.Output);
                string screen = game.Show();
                Assert.Contains("text_name [Text] \"alice\"", screen);
                Assert.Contains("text_gold [Text] \"1000\"", screen);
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
                game.Do("click bt_login", "DestroyUI Login_Window");
                Assert.Contains("text_name [Text] \"guest", game.Show());
            }
        }

        [Fact]
        public void ProcedureTest_AsEntrance_OpensTestWindow()
        {
            using (var game = new GameSession(config => config.Replace("Procedure_MainMenu", "Procedure_Test")))
            {
                Assert.True(game.WaitFor("HotFixMain Start"), game.Output);
                Assert.Contains("Test_Window", game.Show());
            }
        }
    }
}
