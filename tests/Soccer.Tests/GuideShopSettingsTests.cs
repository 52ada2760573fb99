/*
 * Drives the game through the first-visit guide and daily bonus, the shop and the settings, each
 * test against its own server, matching the game's output with regular expressions in the order
 * the screens appear. Saved reads back the local save, so tests that check stored values hand the
 * game a folder from Run.NewFolder and read it after each step.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Soccer.Tests
{
    // Lobby: the first visit's guide and the daily bonus, the shop, the settings.
    public class GuideShopSettingsTests
    {
        // The local save's fields (CGameDef.Database_save): 3 = the profile joined by '|', 4/5 = music/effects volume,
        // 6 = country, 7 = language, 8 = guide.
        static string[] Saved(string folder)
        {
            string line = File.ReadAllLines(Path.Combine(folder, "PlayerPrefs.txt")).First(l => l.StartsWith("db_sdata\t"));
            // The db_sdata value after the tab is URL-escaped Base64 of UTF-8 text, undone in that
            // order before splitting on tabs; First throws if no such line was written, which
            // fails the test.
            return Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(line.Split('\t')[1]))).Split('\t');
        }

        [Fact]
        public void TheFirstVisitPagesThroughTheGuideThenShowsTheDailyBonusAndSavesTheGuideSeen()
        {
            int port;
            string folder = Run.NewFolder();
            using (Run.Server(out port))
            {
                using (var game = Run.Game(port, folder))
                {
                    // With no saved account the nickname window comes first, and confirming a name
                    // is what opens the guide.
                    game.Until("show WindowNickname(Clone)", "Name_input");
                    game.Type("type Name_input Guided11");
                    game.Type("send WindowNickname(Clone) OnOk_nickname");
                    game.Until("show WindowGuide(Clone)", "page_1");
                    // Next twice then Prev must land on page 2 with both navigation buttons
                    // present, so going back from a later page keeps the page's controls.
                    game.Type("send WindowGuide(Clone) OnNext");
                    game.Type("send WindowGuide(Clone) OnNext");
                    game.Type("send WindowGuide(Clone) OnPrev");
                    game.Do("show WindowGuide(Clone)", "^  page_2");
                    game.Expect("label_2_1 \"Touch one of your pieces");
                    game.Expect("^  next_btn");
                    game.Expect("^  prev_btn");

                    // Closing the guide opens the daily bonus, and by then the save's guide field
                    // must already read on.
                    game.Type("send WindowGuide(Clone) OnOK");
                    game.Until("show DailyBonus", "item_label \"100 coin\"");
                    game.Expect("top_title_label \"Daily Bonus\"");
                    Assert.Equal("on", Saved(folder)[8]);
                }
            }
        }

        [Fact]
        public void TheShopSellsAGoldTeamThatIsThenInUseAndSwitchesBackToAnotherOwnedOne()
        {
            int port;
            string folder = Run.NewFolder();
            using (Run.Server(out port))
            using (var game = Run.Player(port, "Shopper11", folder))
            {
                // The coin button opens the shop on category 2, the gold page; the team list is
                // category 3, reached through tap3_toggle.
                game.Type("send SceneLobby onClick_shop_button coin_button");
                game.Do("show Shop", "^  m_category_2");
                game.Expect("name_label \"1000 Gold\"");
                game.Type("send Shop onClick_category tap3_toggle");
                game.Do("show Shop", "^  m_category_3");
                game.Expect("name_label \"Lany\"");

                // After the server answers shop:buyitem with code 0, 330000 offers a use button
                // and 330001 shows both owned and in use; the leading spaces pin each row's depth
                // in the show output.
                game.Do("click 330001/buy_button", "shop:buyitem:res \\{\"code\":0");
                game.Do("show Shop", "^        330000");
                game.Expect("^          use_button");
                game.Expect("^        330001");
                game.Expect("^          have_sprite");
                game.Expect("^          use_sprite");
                game.Expect("^        330002");
                game.Expect("m_coin_label \"1000\"");
                // Profile fields 4 and 12 follow the purchase: 1000 coins and 30001 in use.
                string[] info = Saved(folder)[3].Split('|');
                Assert.Equal(new[] { "1000", "30001" }, new[] { info[4], info[12] });

                // Shown from m_category_3 the rows sit two spaces shallower than under Shop; the
                // in-use marks swap and field 12 returns to 30000.
                game.Do("click 330000/use_button", "inven:useitem:res \\{\"code\":0,\"itemcode\":30000");
                game.Do("show m_category_3", "^      330000");
                game.Expect("^        use_sprite");
                game.Expect("^      330001");
                game.Expect("^        use_button");
                Assert.Equal("30000", Saved(folder)[3].Split('|')[12]);
            }
        }

        [Fact]
        public void TheShopRefusesAPriceThePlayerCannotPayAndAnUnpaidStorePurchase()
        {
            int port;
            using (Run.Server(out port))
            using (var game = Run.Player(port, "Broke11"))
            {
                game.Type("send SceneLobby onClick_shop_button cash_button");
                game.Type("send Shop onClick_category tap3_toggle");
                // Clicking 330004 on the team page is refused locally with the gold notice.
                game.Do("click 330004/buy_button", "onClick_item 330004");
                game.Do("show WindowNotice(Clone)", "m_Text \"Not enough gold.\"");
                game.Type("send WindowNotice(Clone) OnOk");

                game.Type("wait 2");
                game.Type("send Shop onClick_category tap1_toggle");
                // The store reports result False for 100000, so the cash label stays 0 and a
                // failure notice follows.
                game.Do("click 100000/buy_button", "purchasing product 100000 result: False");
                game.Do("show Shop", "^  m_category_1");
                game.Expect("m_cash_label \"0\"");
                game.Do("show WindowNotice(Clone)", "m_Text \"Purchase failed.\"");
            }
        }

        [Fact]
        public void SettingsChangeLanguageSoundAndCountryKeepThemAndLogoutStartsANewAccount()
        {
            int port;
            string folder = Run.NewFolder();
            using (Run.Server(out port))
            {
                using (var game = Run.Player(port, "Setter11", folder))
                {
                    game.Type("send SceneLobby onClick_setting_button");
                    game.Type("send Settings onClick_language");
                    // Each option is both clicked and reported to Settings, here and for the sound
                    // toggles, before its effect is checked.
                    game.Type("click 3_toggle");
                    game.Type("send Settings onClick_language_select 3_toggle");
                    game.Do("show Settings", "m_label_7 \"Idioma\"");
                    game.Expect("top_title_label \"Ajustes\"");

                    game.Type("click sound_fx_toggle");
                    game.Type("send Settings OnToggle_sound sound_fx_toggle");
                    game.Type("click sound_bgm_toggle");
                    game.Type("send Settings OnToggle_sound sound_bgm_toggle");
                    game.Type("send Settings onClick_country");
                    game.Do("click ES/ok_button", "user:setnationcode:res \\{\"code\":0,\"nationcode\":\"ES\"");
                    // Both toggles off leave fields 4 to 7 at 0, 0, ES and Spanish.
                    Assert.Equal(new[] { "0", "0", "ES", "Spanish" }, Saved(folder).Skip(4).Take(4).ToArray());
                    game.Do("send Settings onClick_news", "OpenURL https://");

                    // Confirming logout ends the process; the next start in the same folder
                    // registers a new account, u000002, and asks for a nickname again.
                    game.Type("send Settings onClick_logout");
                    game.Type("send WindowConfirm(Clone) OnYes");
                    Assert.True(game.Exited(10));
                }
                using (var game = Run.Game(port, folder))
                {
                    game.Expect("on_user_regaccount   id:u000002");
                    game.Until("show WindowNickname(Clone)", "Name_input");
                }
            }
        }
    }
}
