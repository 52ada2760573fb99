/*
 * Walks a new account through CServer against a server on a local port: register, log in, read the
 * player record, save, then log in with a wrong password. CServer is built on a fresh SceneBase
 * object beside a SharpSocketIO. SOCCER_SERVER is set only for the AddComponent call and then
 * cleared, so it does not carry into later tests. Replies land in local variables through
 * CServer's callbacks, and each step waits on a null check through Pump.
 */
using System;
using SocketIO;
using UnityEngine;
using Xunit;

namespace Soccer.Tests
{
    // The server stand-in, through the client's own CServer and SharpSocketIO.
    public class ServerTests
    {
        [Fact]
        public void ANewAccountRegistersLogsInAndReadsItsProfile()
        {
            var game = GameWorld.Get();
            int port;
            using (Run.Server(out port))
            {
                // Destroys every leftover SceneBase from earlier tests until Find returns null, so
                // the one built next is the only object with that name.
                for (GameObject old; (old = GameObject.Find("SceneBase")) != null;)
                    UnityEngine.Object.DestroyImmediate(old);
                var go = new GameObject("SceneBase");
                go.AddComponent<SharpSocketIO>();
                Environment.SetEnvironmentVariable("SOCCER_SERVER", "127.0.0.1:" + port);
                var server = go.AddComponent<CServer>();
                Environment.SetEnvironmentVariable("SOCCER_SERVER", null);
                server.Start();
                JSONObject signup = null, login = null, profile = null;
                // The handlers only record the reply; they are set after Start and before Connect,
                // so no reply can arrive unhandled.
                server.dl_user_signup = j => signup = j;
                server.dl_user_login = j => login = j;
                try
                {
                    server.Connect();
                    // Registration waits until the server has signalled IsLoginReady.
                    SocketIOTests.Pump(server.socket, () => server.IsLoginReady);
                    server.rq_user_regaccount(string.Empty, string.Empty, 1);
                    SocketIOTests.Pump(server.socket, () => signup != null);
                    // The id checked here is read from game.kDef, so the signup handling must have
                    // stored it there before signup was set.
                    Assert.StartsWith("u", game.kDef.sUserID);

                    server.rq_user_login_req(game.kDef.sUserID, game.kDef.sUserPW);
                    SocketIOTests.Pump(server.socket, () => login != null);
                    Assert.True(server.IsLogined);

                    // A raw request with no body; its response handler captures the whole player
                    // record.
                    server.Rq_Packet("user:setplayer:req", null, "user:setplayer:res", j => profile = j);
                    SocketIOTests.Pump(server.socket, () => profile != null);
                    Assert.False(profile.HasField("nickname"));
                    Assert.Equal(1, (int)profile["level"].n);
                    Assert.Equal(30000, (int)profile["use_team"].n);
                    Assert.Equal(1, (int)profile["loginfirst"].n);

                    string saved = null;
                    server.rq_database_save("conf", r => saved = r);
                    SocketIOTests.Pump(server.socket, () => saved != null);
                    Assert.Equal("0", saved);

                    server.rq_user_login_req(game.kDef.sUserID, "wrong");
                    // Clearing login after the request is sent cannot miss the reply, because
                    // replies are handled only inside Pump on this thread.
                    login = null;
                    SocketIOTests.Pump(server.socket, () => login != null);
                    Assert.NotEqual(0, (int)login["code"].n);
                }
                finally
                {
                    // Runs even when an assertion fails, so the connection does not outlive the
                    // using block.
                    server.socket.Close();
                }
            }
        }
    }
}
