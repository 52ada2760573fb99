/*
 * Covers the lobby's profile, ranking, mail and coupon, friends and charge screens, mostly by
 * driving whole game processes against a server and matching their output. Two tests instead build
 * a coupon grid or call a Facebook callback in process through reflection. Facebook sign-in is
 * steered by a JSON file named in SOCCER_FACEBOOK, and a test without one expects the sign-in to
 * be cancelled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Xunit;

namespace Soccer.Tests
{
    // Lobby: my info, ranking, mail and coupons, friends through the sign-in stand-in, charge.
    public class ProfileRankingMailFriendsChargeTests
    {

        [Fact]
        public void MyInfoShowsTheProfileTheServerKeeps()
        {
            int port;
            using (Run.Server(out port))
            using (var game = Run.Game(port))
            {
                // The id the server assigned at registration must reappear on the profile.
                var id = game.Expect(@"on_user_regaccount +id:(\S+)").Groups[1].Value;
                game.Lobby("Info2a");
                game.Type("send SceneLobby onClick_myinfo_button");
                game.Until("show MyInfo", "m_nickname \"Info2a\"");
                game.Expect("m_userid \"user id: " + id + "\"");
                // A fresh account shows level 1, Rookie and zero wins, streak and goals.
                game.Expect("m_level \"1\"");
                game.Expect("m_rank \"Rookie\"");
                game.Expect("m_win \"0 of 0\"");
                game.Expect("m_win_per \"0 %\"");
                game.Expect("m_win_streak \"0\"");
                game.Expect("m_goal \"0\"");
            }
        }

        [Fact]
        public void RankingListsTheLeagueByWinsAndTheCountriesByWinRate()
        {
            int port;
            using (Run.Server(out port))
            using (var a = Run.Game(port))
            using (var b = Run.Game(port))
            {
                a.Lobby("Rank2a");
                b.Lobby("Rank2b");
                // b plays for Korea and gives up a match against a
                b.Type("send SceneLobby onClick_setting_button");
                b.Type("send Settings onClick_country");
                b.Until("show WindowCountry(Clone)", "KR");
                b.Do("click KR/ok_button", "user:setnationcode:res .*KR");
                b.Type("send Settings onClick_close");
                a.Type("send SceneLobby OnSelectMode item1");
                b.Type("send SceneLobby OnSelectMode item1");
                b.Expect("game:start:broad  Success");
                b.Type("send ScenePlay OnClick_leave_button");
                b.Type("send WindowConfirm(Clone) OnYes");
                a.Expect("game:end:broad .*\"winner\"");
                a.Type("send ScenePlay OnLobbyButton");
                a.Until("show SceneLobby", "kShop_label");
                a.Type("send SceneLobby onClick_ranking_button");
                a.Until("show Ranking", "nickname_label \"Rank2a\"");
                // The league lists a with 1 win above b with 0, and a's own row is rank 1 with
                // score 1.
                a.Expect("coin_label \"1\"");
                a.Expect("nickname_label \"Rank2b\"");
                a.Expect("coin_label \"0\"");
                a.Expect("my_rank_label \"1\"");
                a.Expect("my_nick_label \"Rank2a\"");
                a.Expect("my_score_label \"1\"");

                a.Type("send Ranking onClick_category tap_toggle_2");
                // a has no country and won its only match, so None shows 100 %; b's Korea lost its
                // one match and shows 0 %.
                a.Until("show RankGrid2", "countryname_label \"None\"");
                a.Expect("value_label \"100  %\"");
                a.Expect("countryname_label \"Korea\"");
                a.Expect("value_label \"0  %\"");
            }
        }

        [Fact]
        public void MailIsCreditedOnceAndCouponsShowTheirNumberAndExpiry()
        {
            int port;
            using (Run.Server(out port))
            using (var game = Run.Player(port, "Mail2a"))
            {
                game.Until("show kMessage_notice", "^kMessage_notice");
                game.Type("send SceneLobby onClick_message_button");
                game.Until("show MessageGrid", "comment_label \"Welcome\"");
                game.Expect("lable \"Receive\"");
                // Receiving the mail credits the coins once: the button then disappears, and the
                // balance still reads 3000.
                game.Type("click MessageGrid/1/ok_button");
                game.Until("show my_coin_label", "\"3000\"");
                game.Do("click MessageGrid/1/ok_button", "no active object MessageGrid/1/ok_button");
                game.Do("show my_coin_label", "\"3000\"");
                game.Type("send Message Close");
                // Closing the mail box after all mail is received hides the lobby's mail marker.
                game.Until("show kMessage_notice", "no active object kMessage_notice");

                game.Type("send SceneLobby onClick_message_button");
                game.Type("send Message onClick_coupon");
                game.Until("show Coupon", @"num_label ""\w{4}-\w{4}""");
                var expires = DateTime.Parse(game.Expect("expire_label \"Expires: (.+)\"").Groups[1].Value, CultureInfo.InvariantCulture);
                // The coupon's expiry, parsed in the invariant culture, must fall within two
                // minutes before seven days from now.
                Assert.InRange(expires, DateTime.Now.AddDays(7).AddMinutes(-2), DateTime.Now.AddDays(7));
            }
        }

        [Fact]
        public void ElevenCouponsAllGetARow()
        {
            GameWorld.Get();
            var scroll = new UnityEngine.GameObject("CouponScroll");
            scroll.AddComponent<UIScrollView>();
            var grid = new UnityEngine.GameObject("CouponGrid11").AddComponent<CouponGrid>();
            grid.transform.parent = scroll.transform;
            grid.gameObject.AddComponent<UIGrid>();
            // Start is private, so it is invoked by reflection after the grid sits under its
            // scroll view.
            typeof(CouponGrid).GetMethod("Start", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, null);
            grid.item = new UnityEngine.GameObject("coupon_item");
            // The row template carries the two labels each coupon row fills.
            foreach (string label in new[] { "num_label", "expire_label" })
                new UnityEngine.GameObject(label).AddComponent<UILabel>().transform.parent = grid.item.transform;
            var coupon = new UnityEngine.GameObject("Coupon").AddComponent<Coupon>();
            coupon.kCouponGrid = grid;
            var items = new List<string>();
            for (int i = 0; i < 11; i++)
                items.Add("{\"num\":\"C-" + i + "\",\"expire\":\"3600\"}");
            try
            {
                coupon.on_coupon_list(new JSONObject("{\"code\":0,\"items\":[" + string.Join(",", items) + "]}"));
                // All 11 rows are expected as children of the grid.
                Assert.Equal(11, grid.transform.childCount);
            }
            finally
            {
                // Destroying the scroll view also takes its child grid; the template and Coupon
                // have no parent and are destroyed on their own.
                UnityEngine.Object.DestroyImmediate(scroll);
                UnityEngine.Object.DestroyImmediate(grid.item);
                UnityEngine.Object.DestroyImmediate(coupon.gameObject);
            }
        }

        /// <summary>
        /// A friends request result that carries an error and raw error JSON.
        /// </summary>
        class FailedResult : Facebook.Unity.IResult
        {
            public string Error { get { return "network down"; } }
            public bool Cancelled { get { return false; } }
            public string RawResult { get { return "{\"error\":{\"message\":\"network down\"}}"; } }
        }

        [Fact]
        public void AFailedFriendsRequestStillAnswersItsCaller()
        {
            MyFacebook fb = GameWorld.Get().kMyFacebook;
            string answer = "none";
            fb.GetFriends(string.Empty, r => answer = r);
            // The callback is private and is called directly with the failed result; the caller's
            // delegate must still run, with null, replacing none.
            typeof(MyFacebook).GetMethod("GetFriendsCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(fb, new object[] { new FailedResult() });
            Assert.Null(answer);
        }

        [Fact]
        public void WithoutAFacebookAccountTheFriendsButtonsSignInIsCancelledAndNothingElseHappens()
        {
            int port;
            using (Run.Server(out port))
            using (var game = Run.Player(port, "Friend2a"))
            {
                game.Type("send SceneLobby onClick_friend_button");
                game.Until("show WindowConfirm(Clone)", "m_text_label \"Log in with Facebook to play with your friends\\?\"");
                game.Type("send WindowConfirm(Clone) OnYes");
                game.Expect("Cancelled Response");
                // Whichever pattern appears first is returned, so any sns lookup request shown
                // before the Friend panel's absence fails the test.
                Assert.Equal("no active object Friend", game.Do("show Friend", "rq_user_getsnsids|no active object Friend").Value);
                game.Do("show WindowSelectID(Clone)", "no active object WindowSelectID");
            }
        }

        [Fact]
        public void AFacebookAccountIsLinkedItsFriendsListedGiftedAndInvited()
        {
            var folder = Run.NewFolder();
            var file = Path.Combine(folder, "facebook.json");
            // The account 1001 with two friends, 2002 and 3003, read by the game through
            // SOCCER_FACEBOOK.
            File.WriteAllText(file, "{\"id\":\"1001\",\"name\":\"Fan Ana\",\"friends\":[{\"id\":\"2002\",\"name\":\"Bo Pal\"},{\"id\":\"3003\",\"name\":\"Cy Mate\"}]}");
            int port;
            using (Run.Server(out port))
            using (var game = Run.Player(port, "Friend2b", folder, new Dictionary<string, string> { { "SOCCER_FACEBOOK", file } }))
            {
                game.Type("send SceneLobby onClick_friend_button");
                game.Until("show WindowConfirm(Clone)", "m_text_label");
                game.Type("send WindowConfirm(Clone) OnYes");
                // Linking sends the Facebook id to the server and takes the account's Facebook
                // name as the nickname.
                game.Expect("rq_user_getsnsids facebook 1001");
                game.Expect("user:setsns:res \\{\"code\":0\\}");
                game.Until("show my_nickname_label", "\"Fan Ana\"");

                game.Type("send SceneLobby onClick_friend_button");
                game.Until("show FriendGrid", "name_label \"Bo Pal\"");
                game.Expect("ok_button");
                game.Expect("name_label \"Cy Mate\"");
                game.Type("click 2002/ok_button");
                game.Until("show WindowNotice(Clone)", "m_Text \"Gift sent to your friend.\"");
                game.Do("show FriendGrid", "name_label \"Bo Pal\"");
                // After the gift to 2002, the next match must be 3003 rather than an ok_button, so
                // Bo Pal's row has lost its gift button.
                Assert.Equal("3003", game.Expect("ok_button|3003").Value);
                game.Do("send Friend onClick_invite", "Success Response");
                game.Expect("\"request\"");
            }
        }

        [Fact]
        public void ChargeWithNoVideoSaysSoAndCountsDownItsWaitAndItsShopButtonOpensTheGoldPage()
        {
            int port;
            using (Run.Server(out port))
            using (var game = Run.Player(port, "Charge2a"))
            {
                game.Type("send SceneLobby onClick_charge_button");
                game.Until("show Charge", "view1_3_btn_label \"Watch now\"");
                game.Type("send Charge onClick_view1_button");
                game.Until("show WindowNotice(Clone)", "m_Text \"No video is available right now. Please try again later.\"");
                // The wait after a failed video shows as 00:04 and seconds; after waiting 2 the
                // seconds must be lower.
                const string left = @"view1_3_btn_label ""00:04:(\d\d)""";
                int first = int.Parse(game.Do("show Charge", left).Groups[1].Value);
                game.Type("wait 2");
                Assert.True(int.Parse(game.Do("show Charge", left).Groups[1].Value) < first);

                game.Type("send Charge onClick_shop_button");
                game.Until("show Shop", "m_category_2");
                game.Expect("name_label \"1000 Gold\"");
                // The shop button opens the gold page and closes the Charge panel.
                game.Do("show Charge", "no active object Charge");
            }
        }
    }
}
