/*
 * Builds one shared game world and then checks the game's save data and money rules against it.
 * GameWorld.Get makes the camera, the CGame with its tables loaded and the UI root once, and
 * registers a builder for the notice window prefab. Wire fills a component's empty NGUI fields so
 * that screens can be driven without a scene. Each GameDataTests instance points SOCCER_PREFS at
 * its own temporary file before a test and removes it afterwards. Every test starts by calling
 * Init on the shared kMyInfo, then drives one save, load, notice, match, shop or mail path and
 * checks the numbers that follow.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Soccer.Tests
{
    // What scene 0 gives the game's data code: a main camera, CGame (with its CGameDef, CGameTable, CGameTime) and the
    // loaded tables, the UI root and a notice window; made once, since CGame is a singleton.
    static class GameWorld
    {
        /// <summary>
        /// Static, so every test shares this one CGame, its CGameDef and kMyInfo; state one test
        /// leaves behind is still there for the next.
        /// </summary>
        static CGame game;

        public static CGame Get()
        {
            if (game != null)
                return game;
            // The camera is created before CGame, so a main camera already exists when CGame is
            // added.
            new GameObject("Main Camera").AddComponent<Camera>();
            game = new GameObject("Game").AddComponent<CGame>();
            // Loads the tables that the match test and the shop test read their prices and prizes
            // from.
            game.kTable.InitTableData();
            game.Root_ui = new GameObject("UI Root (3D)");
            // Registered so that Resources.Load of this path builds the window with this function,
            // as an asset, rather than looking for a file on disk.
            Player.RegisterPrefab("Prefab/WindowNotice", () =>
            {
                var go = new GameObject("WindowNotice");
                go.AddComponent<UIPanel>();
                return Wire(go.AddComponent<WindowNotice>()).gameObject;
            });
            return game;
        }

        // Gives each unset NGUI field (labels, textures, bars) a child of its own, as the missing inspector did.
        public static T Wire<T>(T c) where T : Component
        {
            // Reads the fields of the static type T, not of c's runtime type. A field is filled
            // only when its type comes from UILabel's assembly and it holds null: a null
            // m_coin_label, for example, gets a child named m_coin_label that carries a new
            // component of the field's type.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType.Assembly == typeof(UILabel).Assembly && f.GetValue(c) == null)
                {
                    var go = new GameObject(f.Name);
                    go.transform.parent = c.transform;
                    f.SetValue(c, go.AddComponent(f.FieldType));
                }
            return c;
        }
    }

    // The local save, and the rules that change money.
    public class GameDataTests : IDisposable
    {
        /// <summary>
        /// A new name for each instance, and xUnit makes a new instance for every test, so one
        /// test's save never lands in another test's file.
        /// </summary>
        readonly string prefs = Path.Combine(Path.GetTempPath(), "soccer-prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        /// <summary>
        /// Field initializers run before the constructor body, so this call happens before
        /// SOCCER_PREFS points at this test's file.
        /// </summary>
        readonly CGame game = GameWorld.Get();
        readonly PlayerInfo my;

        public GameDataTests()
        {
            Environment.SetEnvironmentVariable("SOCCER_PREFS", prefs);
            my = game.kDef.kMyInfo;
            // Runs at the start of every test because kMyInfo belongs to the shared CGameDef and
            // outlives each test.
            my.Init();
        }

        public void Dispose()
        {
            // With the variable cleared, later PlayerPrefs accesses fall back to PlayerPrefs.txt
            // in the working folder.
            Environment.SetEnvironmentVariable("SOCCER_PREFS", null);
            File.Delete(prefs);
        }

        [Fact]
        public void SaveThenLoadOnAFreshDefGivesEverythingBack()
        {
            var def = game.kDef;
            def.sUserID = "u000042";
            def.sUserPW = "pw";
            my.nickname = "Kicker";
            my.country = "KR";
            my.coin = 1234;
            my.cash = 56;
            my.level = 3;
            my.win = 7;
            my.use_team = 30002;
            CGameSnd.instance.fVolume_bgm = 0.25f;
            CGameSnd.instance.fVolume_fx = 0.75f;
            game.sLanguage = "Spanish";
            var reward = new DateTime(2024, 5, 6, 7, 8, 9);
            def.RewardVideoTime = reward;
            def.Database_save();

            // The volumes, the language and the reward time are changed after the save, so the
            // checks below pass only if Database_load writes the saved values back.
            CGameSnd.instance.fVolume_bgm = CGameSnd.instance.fVolume_fx = 1f;
            game.sLanguage = "English";
            def.RewardVideoTime = DateTime.Now;
            // A new CGameDef holds none of the user id, password or player info, so these can only
            // come from the save.
            var fresh = new GameObject("Def").AddComponent<CGameDef>();
            fresh.Database_load();

            Assert.Equal("u000042", fresh.sUserID);
            Assert.Equal("pw", fresh.sUserPW);
            Assert.Equal(my.ToString(), fresh.kMyInfo.ToString());
            Assert.Equal("Kicker", fresh.kMyInfo.nickname);
            Assert.Equal(1234, fresh.kMyInfo.coin);
            Assert.Equal(0.25f, CGameSnd.instance.fVolume_bgm);
            Assert.Equal(0.75f, CGameSnd.instance.fVolume_fx);
            Assert.Equal("Spanish", game.sLanguage);
            // Checked on game.kDef, not on fresh: the reward time was reset to now on that def,
            // and the load must restore the saved value there.
            Assert.Equal(reward, def.RewardVideoTime);
        }

        [Fact]
        public void AVersion035SaveTakesTheOldLayout()
        {
            // Its ToString text is placed as the player field of the old save line below, the same
            // text the round-trip test compares.
            var old = new PlayerInfo { nickname = "Old", coin = 900 };
            game.sCountry = "A1";
            // Set beforehand so that the last check can show that loading this layout leaves
            // RewardVideoTime as it was.
            var before = game.kDef.RewardVideoTime = new DateTime(2020, 1, 1);
            var fresh = new GameObject("Def").AddComponent<CGameDef>();

            // Tab-separated: version 0.35, user id, password, player text, two volumes, country,
            // language and two "on" values, one of which becomes sTerms; the trailing tab leaves
            // an empty last field.
            fresh.Database_load("0.35\tu000007\tpw7\t" + old + "\t" + 0.5f + "\t" + 0.5f + "\tBR\tPortuguese\ton\ton\t");

            Assert.Equal("u000007", fresh.sUserID);
            Assert.Equal(900, fresh.kMyInfo.coin);
            Assert.Equal(0.5f, CGameSnd.instance.fVolume_fx);
            Assert.Equal("BR", game.sCountry);      // applied in this layout only
            Assert.Equal("Portuguese", game.sLanguage);
            Assert.Equal("on", fresh.sTerms);
            Assert.Equal(before, game.kDef.RewardVideoTime);
        }

        [Fact]
        public void ANoticeAfterASceneLoadGoesUnderTheNewSceneUiRoot()
        {
            // Destroying the root and making a new one with the same name imitates a scene change,
            // so Show_Notice has to pick up the new root and not keep the destroyed one.
            UnityEngine.Object.DestroyImmediate(game.Root_ui);
            var root = new GameObject("UI Root (3D)");

            game.Show_Notice("Please check your network connection.");

            Assert.Same(root, game.Root_ui);
            // The notice window is the new root's only child.
            Assert.Equal(1, root.transform.childCount);
        }

        [Fact]
        public void AMatchNeedsGoldForHalfItsPrize()
        {
            game.kDef.kMyMatch.match_type = (int)eMatch_ID.Match_3;
            // Half the prize is the limit, rounded down: a prize of 1000 gives 500, and then 500
            // coins give 0 while 499 give -1; a prize of 1001 also gives 500.
            int half = game.kTable.GetTableInfo_matchtype((int)eMatch_ID.Match_3).iPrize / 2;

            my.coin = half;
            Assert.Equal(0, game.kDef.IsCanMatch());
            my.coin = half - 1;
            Assert.Equal(-1, game.kDef.IsCanMatch());
        }

        [Fact]
        public void BuyingAGoldTeamPaysGoldAndPutsTheTeamInUse()
        {
            // A gold-priced team other than the one in use, so that putting it in use is a visible
            // change; kInfo_shop may contain null rows, which are skipped.
            TableInfo_shop row = Array.Find(game.kTable.kInfo_shop, r => r != null && r.sCategory == "Teams" && r.sPrice_type == "gold" && r.iItem_index != my.use_team);
            var shop = GameWorld.Wire(new GameObject("Shop").AddComponent<Shop>());
            // Ten coins above the price, so a correct purchase leaves exactly 10 and does not
            // touch the 5 cash.
            my.coin = row.iPrice_value + 10;
            my.cash = 5;

            // A reply with code 0 and the row's id stands in for the server's answer to the
            // purchase.
            shop.on_player_buyitem(new JSONObject("{\"code\":0,\"shopitemcode\":" + row.iID + "}"));

            Assert.Equal(10, my.coin);
            Assert.Equal(5, my.cash);
            Assert.Equal(row.iItem_count, my.Product_get_count(row.iItem_index));
            Assert.Equal(row.iItem_index, my.use_team);
            Assert.Equal("10", shop.m_coin_label.text);
        }

        [Fact]
        public void ReceivingAMailOfCoinAddsItToTheGold()
        {
            var lobby = GameWorld.Wire(new GameObject("SceneLobby").AddComponent<SceneLobby>());
            // Wire fills only NGUI-typed fields and puts nothing under them, so each of the four
            // kMatchType_ cards is built here with its child labels.
            for (int i = 1; i <= 4; i++)
            {
                var card = new GameObject("item" + i);
                foreach (string n in new[] { "top_label", "stage_label", "entry_label", "wingoal_label" })
                {
                    var label = new GameObject(n);
                    label.transform.parent = card.transform;
                    label.AddComponent<UILabel>();
                }
                typeof(SceneLobby).GetField("kMatchType_" + i).SetValue(lobby, card);
            }
            var message = new GameObject("Message").AddComponent<Message>();
            message.kLobby = lobby;
            message.kGrid = new GameObject("MessageGrid").AddComponent<MessageGrid>();
            // Nothing here calls Player.Run, so no frames run; Start is sent by hand so that the
            // grid is set up before ListAdd.
            message.kGrid.gameObject.SendMessage("Start");
            // Mail 71 carries 500 coins, so receiving it should raise 100 to 600.
            message.kGrid.ListAdd(0, 71, 10000, 500, "gift");
            my.coin = 100;

            message.on_mail_receipt(new JSONObject("{\"code\":0,\"mailid\":71}"));

            Assert.Equal(600, my.coin);
            Assert.Equal("600", lobby.my_coin_label.text);
        }
    }
}
