/*
 * Checks CGameTable against the tables that InitTableData loads. It requires every public field to
 * load, and it requires the rows the code looks up to exist: shop formations, team items, match
 * types, item codes, coin 10000 and the default formation. It also checks GetText's language
 * fallback by editing a row of the shared game's table and reloading it afterwards. LineSplit's
 * quote handling is checked on inline text.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Soccer.Tests
{
    // CGameTable's rules on the shipped tables (Resources/table beside the program).
    public class TableTests
    {
        [Fact]
        public void EveryTableLoadsWithTheRowsTheCodeDereferences()
        {
            var table = new GameObject("Tables").AddComponent<CGameTable>();
            table.InitTableData();

            // A null field means that table failed to load.
            foreach (FieldInfo f in typeof(CGameTable).GetFields())
                Assert.True(f.GetValue(table) != null, f.Name + " did not load");
            // FormationGrid and Formation: shop rows 440000-440019, each a formation ScenePlay can place.
            for (int i = 440000; i <= 440019; i++)
                Assert.NotNull(table.GetTableInfo_formation(table.GetTableInfo_shop(i).iItem_index));
            // A bought team becomes use_team, whose item ScenePlay reads.
            foreach (TableInfo_shop row in table.kInfo_shop)
                if (row != null && row.sCategory == "Teams")
                    Assert.NotNull(table.GetTableInfo_item(row.iItem_index));
            // Each eMatch_ID member's numeric value must be a matchtype row.
            foreach (int id in Enum.GetValues(typeof(eMatch_ID)))
                Assert.NotNull(table.GetTableInfo_matchtype(id));
            Assert.NotNull(table.GetTableInfo_matchtype((int)eMatchType.cpu));
            foreach (int code in Enum.GetValues(typeof(eItemCode)))
                Assert.NotNull(table.GetTableInfo_item(code));
            Assert.NotNull(table.GetTableInfo_item(10000));    // the coin of the mail rows
            // The formation a new PlayerInfo starts with must exist.
            Assert.NotNull(table.GetTableInfo_formation(new PlayerInfo().use_formation));
        }

        [Fact]
        public void GetTextFallsBackToEnglishAndGivesEmptyForAMissingId()
        {
            CGame game = GameWorld.Get();
            // This row belongs to the shared game's table, so the edits below persist until the
            // finally reloads it.
            TableInfo_text row = game.kTable.GetTableInfo_text(10004);
            string language = game.sLanguage;
            try
            {
                // The shipped rows repeat the English text; other columns that differ tell the fallback apart.
                row.Korean = row.Spanish = row.Portuguese = row.Turkish = row.Arabic = "other";
                game.sLanguage = "Klingon";
                // An unknown language yields the English "OK", not "other"; a missing id 19999
                // yields "".
                Assert.Equal("OK", game.GetText(10004));
                Assert.Equal("", game.GetText(19999));
            }
            finally
            {
                game.sLanguage = language;
                // kInfo_text_s is cleared before InitTableData runs again, so the edited row is
                // replaced for later tests.
                game.kTable.kInfo_text_s = null;
                game.kTable.InitTableData();
            }
        }

        [Fact]
        public void LineSplitKeepsAQuotedNewlineAndAQuoteThatEndsTheText()
        {
            var table = new GameObject("Tables").AddComponent<CGameTable>();

            // The quoted field spans a newline: "two\nlines" stays one line with its quotes
            // removed, and the trailing newline adds no empty line.
            var lines = table.LineSplit("iID\tEnglish\n1\t\"two\nlines\"\n2\tend\n");

            Assert.Equal(new[] { "iID\tEnglish", "1\ttwo\nlines", "2\tend" }, lines);
            // A closing quote at the very end, with no newline after it, still gives "3\tlast".
            Assert.Equal(new[] { "iID\tEnglish", "3\tlast" }, table.LineSplit("iID\tEnglish\n3\t\"last\""));
        }
    }
}
