using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Soccer.Tests
{
    // Two players play a match through to its result.
    public class MatchTests
    {
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // Waits until the side's turn rings show, then reads where the ball and its keeper are: { ball x, z, keeper x, z }.
        static float[] Turn(Run g)
        {
            g.Do("show sync", "no active object sync");
            g.Until("show player_l_1", "^  player_turn", 40);
            g.Type("show");
            Match b = g.Expect("^Ball at (\\S+) (\\S+)"), k = g.Expect("^player_l_1 at (\\S+) (\\S+)");
            return new[] { F(b.Groups[1].Value), F(b.Groups[2].Value), F(k.Groups[1].Value), F(k.Groups[2].Value) };
        }

        // Presses on the piece at (x, z) and pulls it `pull` world units away from (tx, tz), then lets go.
        static void Shoot(Run g, float x, float z, float tx, float tz, float pull)
        {
            float dx = tx - x, dz = tz - z, l = (float)Math.Sqrt(dx * dx + dz * dz);
            Func<float, string> at = f => string.Format(CultureInfo.InvariantCulture, "{0:0.#} {1:0.#}", (x - dx / l * pull * f + 9.6f) * 100, (z - dz / l * pull * f + 5.4f) * 100);
            g.Type("mouse down " + at(0));
            foreach (float f in new[] { 0.3f, 0.6f, 1f })
                g.Type("mouse move " + at(f));
            g.Type("mouse up " + at(1));
        }

        [Fact]
        public void TwoPlayersPlayToTwoGoalsBothSeeTheWinnerAndTheWinnerTakesThePrizeToTheLobby()
        {
            int port;
            using (Run.Server(out port))
            using (var a = Run.Player(port, "Striker1"))
            using (var b = Run.Player(port, "Keeper22"))
            {
                // b joins 26 s after a: the match starts shortly before a's 30-second matching timeout,
                // which must not end it
                a.Type("send SceneLobby OnSelectMode item1");
                System.Threading.Thread.Sleep(26000);
                b.Type("send SceneLobby OnSelectMode item1");
                Match start = a.Expect("PlayAct.PlayStart (First|Second)|(match:end:req)", 40);
                Assert.False(start.Groups[2].Success, "the matching timeout ended the started match");
                bool aFirst = start.Groups[1].Value == "First";
                Run x = aFirst ? a : b, y = aFirst ? b : a;
                string winner = aFirst ? "Keeper22" : "Striker1";
                for (int goal = 0; goal < 2; goal++)
                {
                    // x kicks off (a goal now would be a foul): it moves its keeper out of the goal mouth;
                    float[] p = Turn(x);
                    Shoot(x, p[2], p[3], p[2], p[3] + 3, 1);
                    // y flicks its keeper, straight behind the ball, at the ball, which runs into the open goal
                    p = Turn(y);
                    Shoot(y, p[2], p[3], p[0], p[1], 3);
                    y.Expect("game:update:res", 20);
                }
                y.Until("show", "m_text \"Exp \\+10\"", 15);
                y.Expect("kPlayUserInfo0");
                y.Expect("m_nickname_label \"" + winner + "\"");
                y.Expect("m_score_label \"2\"");
                x.Until("show WindowPlayResult", "kPlayUserInfo1");
                x.Expect("m_nickname_label \"" + winner + "\"");
                x.Expect("m_score_label \"2\"");

                y.Type("send ScenePlay OnLobbyButton");
                x.Type("send ScenePlay OnLobbyButton");
                // entry 50 each; the winner gets the prize of 100 less the 10 % fee
                y.Until("show SceneLobby", "my_coin_label \"2040\"");
                x.Until("show SceneLobby", "my_coin_label \"1950\"");
            }
        }
    }

    // The rules the play rests on, in process: CGame's collision response, CheckGoal's boxes, CMove's slide,
    // ScenePlay.GoalProcess_move.
    public class MatchRuleTests : IDisposable
    {
        const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;
        readonly CGame game = GameWorld.Get();
        readonly float time0 = Time.time;
        readonly List<GameObject> made = new List<GameObject>();
        static readonly Vector3 Right = new Vector3(1, 0, 0), Left = new Vector3(-1, 0, 0), Back = new Vector3(0, 0, -1);

        public void Dispose()
        {
            SetTime(time0);
            game.kDef.kMoveInfo.Init();
            foreach (GameObject go in made)
                UnityEngine.Object.DestroyImmediate(go);
        }

        static void SetTime(float t) { typeof(Time).GetProperty("time").SetValue(null, t); }
        static void Call(object o, string method) { o.GetType().GetMethod(method, Own).Invoke(o, null); }
        static void Set(object o, string field, object v) { o.GetType().GetField(field, Own).SetValue(o, v); }
        static object Get(object o, string field) { return o.GetType().GetField(field, Own).GetValue(o); }

        GameObject Go(string name, bool active = true)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            made.Add(go);
            return go;
        }

        // A piece as the play scene holds it, tuned by its name (CMove.Start).
        CMove Piece(string name)
        {
            GameObject go = Go(name);
            go.AddComponent<SphereCollider>();
            CMove m = go.AddComponent<CMove>();
            Call(m, "Start");
            return m;
        }

        // The contact as the engine reports it to a piece: the other's collider, the normal from it toward the piece.
        static Collision Hit(CMove other, Vector3 normal)
        {
            return (Collision)Activator.CreateInstance(typeof(Collision), Own, null, new object[] { other.GetComponent<Collider>(), normal, Vector3.zero }, null);
        }

        // ScenePlay without its scene (its Awake never runs): this side is puid 0, on the given turn; the ball has its Rigidbody.
        ScenePlay Play(int turn)
        {
            ScenePlay play = Go("ScenePlay", false).AddComponent<ScenePlay>();
            play.ball = Go("Ball");
            play.ball.AddComponent<Rigidbody>();
            for (int i = 0; i < 2; i++)
                play.kPlayUserInfo[i] = Go("user_" + i).AddComponent<PlayUserInfo>();
            play.My_puid = 0;
            play.Ot_puid = 1;
            Set(play, "Turn_cur", turn);
            return play;
        }

        [Fact]
        public void AStillPieceIsPushedAlongTheNormalAndAMovingOneIsReflected()
        {
            CMove ball = Piece("Ball"), piece = Piece("player_l_1"), other = Piece("player_r_1"), fence = Piece("Fence_1");
            // the ball hit at 5 by a piece: 5 x min(1, 1 / 0.5) x its friction 0.9
            game.Collision_process(ball.gameObject, Hit(piece, Right), Right, 5, 1, 0.8f, 0.2f);
            Assert.Equal(Right, ball.moveDir);
            Assert.Equal(4.5f, ball.moveSpeed, 3);
            Assert.True(ball.bMove);
            // a piece hit at 5 by the ball: 5 x 0.5 / 1 x 0.8; hit softly, it still moves at 0.6
            game.Collision_process(piece.gameObject, Hit(ball, Vector3.forward), Back, 5, 0.5f, 0.9f, 0.8f);
            Assert.Equal(Vector3.forward, piece.moveDir);
            Assert.Equal(2f, piece.moveSpeed, 3);
            game.Collision_process(other.gameObject, Hit(ball, Left), Right, 0.5f, 0.5f, 0.9f, 0.8f);
            Assert.Equal(0.6f, other.moveSpeed, 3);

            // moving at 4 head-on into the still ball: back at 4 x (0.2 + 0.8 x 0.5) / 2 x 0.8
            piece.MoveStart(Vector3.zero, Right, 4, null);
            game.Collision_process(piece.gameObject, Hit(ball, Left), Vector3.zero, 0, 0.5f, 0.9f, 0.8f);
            Assert.Equal(Left, piece.moveDir);
            Assert.Equal(0.96f, piece.moveSpeed, 3);
            // a glancing touch keeps the direction and loses only the friction
            piece.MoveStart(Vector3.zero, Right, 4, null);
            game.Collision_process(piece.gameObject, Hit(ball, Vector3.forward), Vector3.zero, 0, 0.5f, 0.9f, 0.8f);
            Assert.Equal(Right, piece.moveDir);
            Assert.Equal(3.2f, piece.moveSpeed, 3);
            // a fence takes no response
            game.Collision_process(fence.gameObject, Hit(piece, Right), Right, 5, 1, 0.8f, 0.2f);
            Assert.False(fence.bMove);
        }

        [Fact]
        public void TheBallCentreInTheLeftBoxScoresForTheOpponentInTheRightBoxForThisSide()
        {
            var cases = new[] { Tuple.Create(-8.1f, 1.5f, "1"), Tuple.Create(9.1f, -1.5f, "0"),
                Tuple.Create(-7.9f, 0f, (string)null), Tuple.Create(8.5f, 1.7f, (string)null), Tuple.Create(9.3f, 0f, (string)null) };
            foreach (var c in cases)
            {
                ScenePlay play = Play(1);
                CheckGoal check = Go("CheckGoal").AddComponent<CheckGoal>();
                check.game = play;
                check.go = play.ball;
                Call(check, "Start");
                game.kDef.kMoveInfo.Init();
                game.kDef.kMoveInfo.bRecord = true;
                play.ball.transform.position = new Vector3(c.Item1, 0, c.Item2);
                Call(check, "Update");
                // a goal is recorded with the scorer's puid for the peer's replay, and the check goes quiet
                MoveData goal = game.kDef.kMoveInfo.Get(0);
                Assert.Equal(c.Item3, goal == null ? null : goal.collidername);
                Assert.Equal(c.Item3 == null, check.bActive);
            }
        }

        [Fact]
        public void APieceSlidesSpeedSquaredOverTwiceItsDragAndStopsAtTheEnd()
        {
            CMove piece = Piece("player_l_2");
            SetTime(100);
            piece.MoveStart(Vector3.zero, new Vector3(0, 0, 2), 6, null);
            // drag 3: after 1 s it has gone 6 - 1.5 and runs at 3
            SetTime(101);
            Call(piece, "Update");
            Assert.True(piece.bMove);
            Assert.InRange(piece.transform.position.z, 4.45f, 4.56f);
            Assert.Equal(3f, piece.moveSpeed, 3);
            // after 6 / 3 s it stops at 6 * 6 / (2 * 3), and stays
            SetTime(102);
            Call(piece, "Update");
            Assert.False(piece.bMove);
            Assert.InRange(piece.transform.position.z, 5.95f, 6.06f);
            Vector3 end = piece.transform.position;
            SetTime(103);
            Call(piece, "Update");
            Assert.Equal(end, piece.transform.position);
            Assert.Equal(0f, piece.moveSpeed);
        }

        [Fact]
        public void AContactBegunWhileCollisionsAreOffDoesNotHideTheNextOne()
        {
            CMove piece = Piece("player_l_3"), other = Piece("player_r_3");
            Action<string> contact = m => typeof(CMove).GetMethod(m, Own).Invoke(piece, new object[] { Hit(other, Right) });
            game.bColli = false;
            contact("OnCollisionEnter");
            game.bColli = true;
            contact("OnCollisionExit");
            contact("OnCollisionEnter");
            game.CollisionArray.Clear();
            Assert.Equal(1, Get(piece, "collision_count"));
        }

        [Fact]
        public void AKickoffGoalIsAFoulAndTheGoalThatReachesTheGoalsToWinDecidesTheWinner()
        {
            game.kDef.kMyMatch.match_type = 1;  // 2 goals to win
            ScenePlay play = Play(1);
            // the opponent's goals (this side's own would also be reported to the server)
            play.GoalProcess_move(1);
            Assert.Equal(0, play.kPlayUserInfo[1].GetScore());
            Assert.Equal(1, Get(play, "Goal_puid"));
            Assert.Equal(-1, Get(play, "Winner_puid"));
            Set(play, "Turn_cur", 2);
            play.GoalProcess_move(1);
            Assert.Equal(1, play.kPlayUserInfo[1].GetScore());
            Assert.Equal(-1, Get(play, "Winner_puid"));
            Set(play, "Turn_cur", 3);
            play.GoalProcess_move(1);
            Assert.Equal(2, play.kPlayUserInfo[1].GetScore());
            Assert.Equal(1, Get(play, "Winner_puid"));
            // the loser kicks off the next game
            Assert.Equal(0, Get(play, "First_puid"));
        }
    }
}
