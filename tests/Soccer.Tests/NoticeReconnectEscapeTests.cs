/*
 * Checks lobby behaviour around the server link: timed notices pushed from the server console,
 * reconnecting after the server dies, the Escape key's layered closing, and logging in again from
 * a saved account. ServerOn lets a test bring a server back on the port a dead one held, so the
 * game reconnects to the same address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Soccer.Tests
{
    // Lobby: server notice, lost connection, Escape, a saved account.
    public class NoticeReconnectEscapeTests
    {
        static Run ServerOn(int port)
        {
            // The server script is started from the repository with PORT set, and the call returns
            // only once its startup banner is seen.
            var server = new Run("node", Path.Combine(Run.Repo, "stubs/server/server.js"), Run.Repo,
                new Dictionary<string, string> { { "PORT", port.ToString() } });
            server.Expect("game server stand-in on", 20);
            return server;
        }

        [Fact]
        public void AServerNoticeShowsItsTextForItsSecondsAndReplacesTheOneShown()
        {
            int port;
            using (var server = Run.Server(out port))
            using (var game = Run.Player(port, "Notice3a"))
            {
                // A server line is a number of seconds followed by the notice text; the second
                // notice must replace the first, whose 60 seconds have not run out.
                server.Type("60 first words");
                game.Until("show WindowNotice3(Clone)", "m_Text \"first words\"");
                server.Type("5 second");
                game.Until("show WindowNotice3(Clone)", "m_Text \"second\"");
                // The clock starts only after the text was seen, so the 5-second notice must have
                // lasted over 3.5 s by the time it goes.
                var shown = DateTime.Now;
                game.Until("show WindowNotice3(Clone)", "no active object WindowNotice3", 10);
                Assert.True(DateTime.Now - shown > TimeSpan.FromSeconds(3.5));
            }
        }

        [Fact]
        public void ALostServerAsksToReconnectAndTheRestartedOneLogsTheAccountInAgain()
        {
            int port;
            using (var server = Run.Server(out port))
            using (var game = Run.Player(port, "Lost3a"))
            {
                game.Until("show SceneLobby", "my_nickname_label \"Lost3a\"");
                // Disposing the server drops the connection, which raises the reconnect question
                // before a new server takes the same port.
                server.Dispose();
                game.Until("show WindowConfirm(Clone)", "m_text_label \"The connection to the server was lost. Reconnect\\?\"");
                using (ServerOn(port))
                {
                    game.Type("send WindowConfirm(Clone) OnYes");
                    game.Expect("OnLogin_lobby OK");
                    game.Until("show WindowNotice(Clone)", "m_Text \"Reconnected to the server.\"");
                }
            }
        }

        [Fact]
        public void EscapeClosesTheOpenPanelElseAsksToQuitAndYesQuits()
        {
            int port;
            using (Run.Server(out port))
            using (var game = Run.Player(port, "Escape3a"))
            {
                game.Type("send SceneLobby onClick_setting_button");
                game.Until("show Settings", "top_title_label \"Settings\"");
                // The first Escape closes the open panel; with none open it asks to quit, a
                // further Escape dismisses that question, and the next asks again.
                game.Type("key Escape");
                game.Until("show Settings", "no active object Settings");
                game.Type("key Escape");
                game.Until("show WindowConfirm(Clone)", "m_text_label \"Quit the game\\?\"");
                game.Type("key Escape");
                game.Until("show WindowConfirm(Clone)", "no active object WindowConfirm");
                game.Type("key Escape");
                game.Until("show WindowConfirm(Clone)", "Quit the game");
                game.Type("send WindowConfirm(Clone) OnYes");
                Assert.True(game.Exited(10));
            }
        }

        [Fact]
        public void ASavedAccountLogsStraightInOnTheNextStartEvenAgainstARestartedServerWithoutTheGuide()
        {
            var folder = Run.NewFolder();
            string id;
            int port;
            using (Run.Server(out port))
            using (var first = Run.Game(port, folder))
            {
                id = first.Expect(@"on_user_regaccount +id:(\S+)").Groups[1].Value;
                first.Lobby("Saved3a");
                first.Type("quit");
                Assert.True(first.Exited(10));
            }
            using (Run.Server(out port))
            using (var game = Run.Game(port, folder))
            {
                // The pattern's group is empty when regaccount:req matches, so the test passes
                // only if the restarted run logs in with the saved id.
                Assert.Equal(id, game.Expect(@"user:regaccount:req|user:login:req : (\S*)").Groups[1].Value);
                game.Expect("OnLogin OK");
                game.Until("show SceneLobby", "my_nickname_label \"Saved3a\"");
                game.Expect("LiveOps.showPopUp");
                // The returning account reaches the lobby with its nickname and no guide window.
                game.Do("show WindowGuide(Clone)", "no active object WindowGuide");
            }
        }
    }
}
