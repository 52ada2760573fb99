/*
 * Exercises SharpSocketIO against a server on a local port, and WebSocketIO with no network at
 * all. Pump is the shared driver: it calls ProcessNetworkEvent on the test thread every 10 ms
 * until a condition holds or the deadline passes, so handlers registered with On run where the
 * game's frame loop would run them. Each network test makes a fresh socket, registers handlers
 * before Connect and closes it in finally. Some tests pass a second server script to Run.Server
 * for ack, cookie, set-env and no-pong behaviour.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SocketIO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its objects and the game's singletons in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Soccer.Tests
{
    // SharpSocketIO as CServer uses it (Connect, On, Emit, ProcessNetworkEvent each frame), and WebSocketIO.
    public class SocketIOTests
    {
        /// <summary>
        /// Uses the same SceneBase name that CServer's test builds.
        /// </summary>
        static SharpSocketIO NewSocket()
        {
            return new GameObject("SceneBase").AddComponent<SharpSocketIO>();
        }

        // The game thread's part: one queued event per call, until done or the deadline.
        internal static void Pump(SharpSocketIO socket, Func<bool> done, double seconds = 15)
        {
            // The deadline defaults to 15 seconds; done is checked once more after the loop, so a
            // condition met exactly at the deadline still passes.
            var until = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < until)
            {
                socket.ProcessNetworkEvent();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        [Fact]
        public void ConnectRaisesConnectAndReadsTheSid()
        {
            int port;
            using (Run.Server(out port))
            {
                var socket = NewSocket();
                int connects = 0;
                socket.On("connect", e => connects++);
                try
                {
                    // The second argument is a connect timeout in seconds, as
                    // ARefusedPortEndsInConnectTimeout measures with a value of 2.
                    socket.Connect(Run.Url(port), 10);
                    // Both the connect event and a sid are awaited, since either may be seen
                    // first.
                    Pump(socket, () => connects > 0 && socket.sid != null);
                    Assert.Equal(1, connects);
                    Assert.NotEqual("", socket.sid);
                    Assert.True(socket.IsConnected);
                }
                finally { socket.Close(); }
            }
        }

        [Fact]
        public void AnEmittedEventsReplyReachesItsHandler()
        {
            int port;
            using (Run.Server(out port))
            {
                var socket = NewSocket();
                JSONObject reply = null;
                bool ready = false;
                socket.On("user:login:ready", e => ready = true);
                socket.On("user:regaccount:res", e => reply = e.data);
                try
                {
                    socket.Connect(Run.Url(port), 10);
                    // The request is emitted only after the server's user:login:ready event.
                    Pump(socket, () => ready);
                    var req = new JSONObject();
                    req.AddField("passwd", "secret");
                    socket.Emit("user:regaccount:req", req);
                    Pump(socket, () => reply != null);
                    Assert.Equal(0, (int)reply["code"].n);
                    Assert.NotEmpty(reply["userid"].str);
                    // The server echoes the password back as skey.
                    Assert.Equal("secret", reply["skey"].str);
                }
                finally { socket.Close(); }
            }
        }

        [Fact]
        public void AnAckReplyInvokesTheCallbackOnce()
        {
            int port;
            using (Run.Server(out port, "tests/Soccer.Tests/socketio-server.js"))
            {
                var socket = NewSocket();
                int acks = 0;
                JSONObject first = null;
                bool connected = false;
                socket.On("connect", e => connected = true);
                try
                {
                    socket.Connect(Run.Url(port), 10);
                    Pump(socket, () => connected);
                    // The callback counts with Interlocked, and the wait reads with Volatile, so
                    // the count stays consistent whatever thread invokes it; only the first reply
                    // is kept.
                    socket.Emit("ack", json => { if (Interlocked.Increment(ref acks) == 1) first = json; });
                    Pump(socket, () => Volatile.Read(ref acks) > 0);
                    Thread.Sleep(500);
                    Assert.Equal(1, Volatile.Read(ref acks));
                    // The acknowledgement's arguments arrive as a JSON array; the first carries n
                    // equal to 1.
                    Assert.Equal(1, (int)first.list[0]["n"].n);
                }
                finally { socket.Close(); }
            }
        }

        [Fact]
        public void SetEnvValuesAreSentAsCookiesOnTheNextConnect()
        {
            int port;
            using (Run.Server(out port, "tests/Soccer.Tests/socketio-server.js"))
            {
                var socket = NewSocket();
                var cookies = new List<string>();
                bool env = false;
                socket.On("cookie", e => cookies.Add(e.data["cookie"].str));
                socket.On("set-env", e => env = true);
                try
                {
                    socket.Connect(Run.Url(port), 10);
                    // The first connect predates set-env, so its cookie must lack region; the
                    // second Connect on the same socket is the one expected to carry the stored
                    // values.
                    Pump(socket, () => env);
                    socket.Connect(Run.Url(port), 10);
                    Pump(socket, () => cookies.Count == 2);
                    Assert.DoesNotContain("region", cookies[0]);
                    Assert.Contains("region=eu", cookies[1]);
                    Assert.DoesNotContain("no-value", cookies[1]);
                }
                finally { socket.Close(); }
            }
        }

        [Fact]
        public void AnUnansweredPingRaisesOneDisconnectAndDestroyingTheOpenSocketReturns()
        {
            int port;
            using (Run.Server(out port, "tests/Soccer.Tests/socketio-server.js"))
            {
                var socket = NewSocket();
                // A 0.2 s ping interval and 0.5 s timeout make the disconnect come quickly once
                // the nopong query stops the server answering.
                socket.pingInterval = 0.2f;
                socket.pingTimeout = 0.5f;
                int disconnects = 0;
                socket.On("disconnect", e => disconnects++);
                socket.Connect(Run.Url(port) + "&nopong=1", 10);
                Pump(socket, () => disconnects > 0);
                // Pumping 0.4 s more after the first disconnect shows that no second one is
                // raised.
                for (var until = DateTime.Now.AddSeconds(0.4); DateTime.Now < until; Thread.Sleep(10))
                    socket.ProcessNetworkEvent();
                Assert.Equal(1, disconnects);

                // The socket is still open here; DestroyImmediate runs on a pool task, so a hang
                // fails the five-second wait instead of blocking the run.
                var destroy = System.Threading.Tasks.Task.Run(() => UnityEngine.Object.DestroyImmediate(socket.gameObject));
                Assert.True(destroy.Wait(5000), "OnDestroy did not return");
            }
        }

        [Fact]
        public void ARefusedPortEndsInConnectTimeout()
        {
            var socket = NewSocket();
            bool timeout = false;
            socket.On("connect_timeout", e => timeout = true);
            var clock = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                // Run.FreePort supplies the port, so the connect is refused. With a 2-second
                // timeout, connect_timeout must come between 1.9 and 3.5 seconds, well inside
                // Pump's 10-second limit.
                socket.Connect(Run.Url(Run.FreePort()), 2);
                Pump(socket, () => timeout, 10);
                Assert.InRange(clock.Elapsed.TotalSeconds, 1.9, 3.5);
            }
            finally { socket.Close(); }
        }

        [Fact]
        public void WebEventReachesTheHandlerOnTheNextUpdate()
        {
            var web = new GameObject("WebSocketIO").AddComponent<WebSocketIO>();
            var got = new List<SocketIOEvent>();
            web.On("match", e => got.Add(e));

            // The text before ";" is the event name and the rest is JSON data. The event is only
            // queued here and reaches handlers on the next Update.
            web.OnWebEvent("match;{\"id\":7}");
            Assert.Empty(got);
            web.Update();
            Assert.Equal(7, (int)got[0].data["id"].n);

            // A message with no ";" still raises the event, with null data.
            web.OnWebEvent("match");
            web.Update();
            Assert.Null(got[1].data);
        }
    }
}
