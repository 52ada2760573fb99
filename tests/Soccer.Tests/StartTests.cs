/*
 * Runs the whole game through Run.Game and drives it with show, type and send commands, matching
 * the text the game reports. One test takes a new user from sign-up through nickname validation
 * and the guide to the lobby against a local server. The other starts with no server on the port
 * and checks that the game gives up and exits.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Soccer.Tests
{
    // The start, as a new user meets it: sign-up, nickname, lobby; and no server at all.
    public class StartTests
    {
        [Fact]
        public void ANewUserSignsUpTakesANicknameAndReachesTheLobby()
        {
            int port;
            using (Run.Server(out port))
            using (var game = Run.Game(port))
            {
                game.Until("show WindowNickname(Clone)", "Name_input");
                game.Type("type Name_input ab");
                game.Do("send WindowNickname(Clone) OnOk_nickname", "OnOk_nickname");
                // A two-letter name is refused: the window stays open and shows the nickname
                // notice.
                game.Do("show WindowNickname(Clone)", "Notice_label \"Nickname must be");

                game.Type("type Name_input Striker9");
                game.Type("send WindowNickname(Clone) OnOk_nickname");
                game.Until("show WindowGuide(Clone)", "next_btn");
                game.Type("send WindowGuide(Clone) OnOK");

                game.Type("show SceneLobby");
                // The lobby shows a fresh account's values: level 1, cash 0 and 2000 coins, under
                // the chosen nickname.
                game.Expect("item4");
                game.Expect("stage_label \"1000\"");
                game.Expect("entry_label \"Entry 500\"");
                game.Expect("wingoal_label \"3 goals to win\"");
                game.Expect("my_nickname_label \"Striker9\"");
                game.Expect("my_level_label \"1\"");
                game.Expect("my_cash_label \"0\"");
                game.Expect("my_coin_label \"2000\"");
            }
        }

        [Fact]
        public void WithNoServerTheStartGivesUpAfterTheConnectTimeoutAndQuits()
        {
            var begin = DateTime.Now;
            using (var game = Run.Game(Run.FreePort()))
            {
                // OpenURL must appear only after more than 24 seconds, so the start keeps retrying
                // past the first failed connect; the process must then exit.
                game.Expect("OpenURL http", 40);
                Assert.True(DateTime.Now - begin > TimeSpan.FromSeconds(24));
                Assert.True(game.Exited(10));
            }
        }
    }
}
