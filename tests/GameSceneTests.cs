/*
 * Checks game-scene behaviour by driving the scene with scripted input and time. The first test
 * calls the script commands directly and checks how branches and flags change the scenario index,
 * the flag values and the per-line flag log. The others cover voice order and text display during
 * playback, saved progress, footer buttons, route D switching by groans, and the 300-second trial
 * limit with its unlock path.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class GameSceneTests : GameTest
    {
        private static ScenarioManager Scenario { get { return ScenarioManager.Instance; } }

        [Fact]
        public void BranchesFlagsAndTheirRewindLogFollowTheScript()
        {
            StartGame(string.Empty);
            Run("wait 0.2");
            // A branch sets the index to one line before the target label. For example, with love
            // 2 the formula love>1 is true, so the index becomes the A_DOOR_YES label minus 1.
            int yes = Scenario.m_dictionaryLabel["A_DOOR_YES"] - 1;
            int no = Scenario.m_dictionaryLabel["A_DOOR_NO"] - 1;
            Scenario.m_dictionaryFlag["love"] = 2;
            foreach (var (formula, expected) in new[] { ("love==2", yes), ("love==3", no), ("love!=2", no), ("love!=3", yes), ("love>1", yes), ("love>2", no), ("love<3", yes), ("love<2", no) })
            {
                ScenarioEvent.BranchLabel(">>BranchLabel(" + formula + "){A_DOOR_YES,A_DOOR_NO}");
                Assert.Equal(expected, Scenario.m_scenarioIndex);
            }

            Scenario.m_dictionaryFlag["game"] = 1;
            Scenario.m_scenarioIndex = 10;
            // A true BranchRoot jumps to the ::ROUTE_B line. A false one only moves the index on
            // by one, from 10 to 11.
            Assert.True(ScenarioEvent.BranchRoot(">>BranchRoot(game,1,ROUTE_B)"));
            Assert.Equal(ScriptLine("::ROUTE_B"), Scenario.m_scenarioIndex);
            Scenario.m_dictionaryFlag["game"] = 2;
            Scenario.m_scenarioIndex = 10;
            Assert.False(ScenarioEvent.BranchRoot(">>BranchRoot(game,1,ROUTE_B)"));
            Assert.Equal(11, Scenario.m_scenarioIndex);

            // The index is set to each command's own line first, because the flag log is keyed by
            // the current line.
            Scenario.m_scenarioIndex = ScriptLine(">>SetFlag(door,1)");
            ScenarioEvent.SetFlag(">>SetFlag(door,1);");
            Scenario.m_scenarioIndex = ScriptLine(">>AddFlag(love,1)");
            ScenarioEvent.AddFlag(">>AddFlag(love,1);");
            Assert.Equal(3, Scenario.m_dictionaryFlag["love"]);
            Assert.Contains(Scenario.m_dictionaryFlagLog[ScriptLine(">>SetFlag(door,1)")], flag_ => flag_.m_name == "door" && flag_.m_value == 1);
            // The log stores the value after the change: love goes from 2 to 3, so 3 is logged and
            // not the added 1.
            Assert.Contains(Scenario.m_dictionaryFlagLog[ScriptLine(">>AddFlag(love,1)")], flag_ => flag_.m_name == "love" && flag_.m_value == 3);
            Assert.Contains(LocalSaveData.m_data.m_listScenarioFlag, flag_ => flag_.m_name == "door" && flag_.m_value == 1);
        }

        private static float HeartStep()
        {
            float before = EffectHeartbeatManager.Instance.m_frame;
            Host.Frame();
            // Adding 2 before taking the remainder keeps a wrapped step positive. For example, a
            // frame moving from 1.98 to 0.0133 gives (0.0133 - 1.98 + 2) % 2 = 0.0333, which is
            // 1/30.
            return (EffectHeartbeatManager.Instance.m_frame - before + 2f) % 2f;
        }

        [Fact]
        public void PlaybackPlaysTheVoicesInOrderShowsTheLineAndSavesProgress()
        {
            //! 小数点がカンマの地域でも、スクリプトの小数は同じ値
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            StartGame(string.Empty);
            // No voice has played yet 2.8 seconds after the start.
            Run("wait 2.8");
            Assert.Empty(Printed("♪ Sounds/Voice"));

            WaitFor("♪ Sounds/Voice/Voice_A_001 1");
            // The heartbeat advances 1/30 per frame during Voice_A_001 and 1.2/30 by Voice_A_003.
            Assert.Equal(1f / 30f, HeartStep(), 3);
            // Holding a touch reveals the line in stages. After 0.5 seconds only a prefix is
            // showing; 1.2 seconds later the whole line is showing.
            Run("down 540 900", "wait 0.5");
            string shown = Screen().Single(line_ => line_.StartsWith("text Grid: "));
            Assert.StartsWith("text Grid: Hel", shown);
            Assert.NotEqual("text Grid: Hello... can you hear me?", shown);
            Run("wait 1.2");
            Assert.Contains("text Grid: Hello... can you hear me?", Screen());
            Run("up");
            Assert.DoesNotContain("button Skip#1", Screen());

            WaitFor("♪ Sounds/Voice/Voice_A_002 1");
            // Holding near the bottom-left shows the Japanese line. Moving to the bottom-right
            // switches it to the Chinese line, so the horizontal position selects the language.
            Run("down 100 1800", "wait 2");
            Assert.Contains("text Grid: 今夜はすごく寒いね。", Screen());
            Run("move 900 1800", "wait 0.5");
            Assert.Contains("text Grid: 今晚好冷啊。", Screen());
            Run("up");

            WaitFor("♪ Sounds/Voice/Voice_A_003 1");
            Assert.Equal(1.2f / 30f, HeartStep(), 3);
            WaitFor("♪ Sounds/Voice/Voice_A_004 1");
            Assert.Equal(new[] { "Voice_A_001", "Voice_A_002", "Voice_A_003", "Voice_A_004" },
                Printed("♪ Sounds/Voice/").Select(line_ => line_.Split('/')[2].Split(' ')[0]));

            // The saved JSON must hold the same index and first-launch state as the live data.
            var saved = JsonUtility.FromJson<LocalSaveData.SaveData>(PlayerPrefs.GetString("SaveData", string.Empty));
            Assert.Equal(ScriptLine("Voice_A_004"), saved.m_nowScenarioIndex);
            Assert.Equal(new[] { "Voice_A_001", "Voice_A_002", "Voice_A_003", "Voice_A_004" }, LocalSaveData.m_data.m_listReadingRateFilename);
            Assert.False(saved.m_isFristLaunch);
        }

        [Fact]
        public void FooterBookmarksRewindsSkipsAndGoesBack()
        {
            StartGame(string.Empty, null, true);
            WaitFor("♪ Sounds/Voice/Voice_A_002 1");

            Run("tap Bookmark");
            Assert.Equal(ScriptLine("Voice_A_002"), Assert.Single(LocalSaveData.m_data.m_bookmarkInfo).m_index);
            Assert.Contains("image BookmarkIcon: Texture_FotterBookmarkOn", Screen());
            Assert.Single(JsonUtility.FromJson<LocalSaveData.SaveData>(PlayerPrefs.GetString("SaveData", string.Empty)).m_bookmarkInfo);
            Run("tap Bookmark");
            Assert.Empty(LocalSaveData.m_data.m_bookmarkInfo);
            Assert.Contains("image BookmarkIcon: Texture_FotterBookmarkOff", Screen());

            Run("tap Rewind", "wait 0.1");
            Assert.Equal(2, Printed("♪ Sounds/Voice/Voice_A_001").Count);
            Run("tap Skip", "wait 0.1");
            Assert.Equal(2, Printed("♪ Sounds/Voice/Voice_A_002").Count);

            // Two quick skips pass Voice_A_004 entirely and land on Voice_A_005.
            Run("tap Skip", "wait 0.05", "tap Skip", "wait 0.1");
            WaitFor("♪ Sounds/Voice/Voice_A_005 1", 2);
            Assert.Empty(Printed("♪ Sounds/Voice/Voice_A_004"));

            Run("tap Back", "wait 1.2");
            Assert.Equal("Menu", Host.SceneName);
        }

        [Fact]
        public void FiveGroansSwitchTheMarkedRouteToRouteD()
        {
            StartGame("C");
            WaitFor("♪ Sounds/Voice/Voice_C_001 1");
            // Touches near the top of the screen make no groan; each double touch at y 900 makes
            // one.
            Run("touch 540 100", "touch 540 100");
            Assert.Empty(Printed("♪ Sounds/Voice/Voice_Groan"));
            for (int i = 0; i < 4; i++)
            {
                Run("touch 540 900", "touch 540 900", "wait 0.3");
            }
            Assert.Equal(4, Printed("♪ Sounds/Voice/Voice_Groan_ABC").Count);
            Assert.False(Scenario.m_isChangeRouteD);

            // The fifth groan switches to route D, starts the route colour fade and skips
            // Voice_C_002.
            Run("touch 540 900", "touch 540 900", "wait 0.1");
            Assert.True(Scenario.m_isChangeRouteD);
            Assert.True(FadeManager.Instance.m_imageRouteColor.color.a > 0f);
            WaitFor("♪ Sounds/Voice/Voice_D_001 1", 5);
            Assert.Empty(Printed("♪ Sounds/Voice/Voice_C_002"));
            Run("touch 540 900", "touch 540 900");
            // Once in route D, groans use the DEF sound set instead of ABC.
            Assert.Single(Printed("♪ Sounds/Voice/Voice_Groan_DEF"));
        }

        [Fact]
        public void GroansOutsideTheMarkedRouteChangeNothing()
        {
            StartGame("B");
            WaitFor("♪ Sounds/Voice/Voice_B_001 1");
            // In route B, five groans play their sound but do not switch the route.
            for (int i = 0; i < 5; i++)
            {
                Run("touch 540 900", "touch 540 900", "wait 0.3");
            }
            Assert.Equal(5, Printed("♪ Sounds/Voice/Voice_Groan_ABC").Count);
            WaitFor("♪ Sounds/Voice/Voice_B_002 1");
            Assert.False(Scenario.m_isChangeRouteD);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheTrialStopsAfter300SecondsUnlessProduct1WasBought(bool isProduct1_)
        {
            StartGame(string.Empty, null, isProduct1_);
            WaitFor("♪ Sounds/Voice/Voice_A_004 1");
            // After 300 seconds the three touches that normally lead on to Voice_A_005 are tried
            // again.
            Run("wait 300", "touch 540 900", "wait 1.5", "touch 540 900", "wait 1.5", "touch 540 900", "wait 4");
            if (isProduct1_)
            {
                Assert.Single(Printed("♪ Sounds/Voice/Voice_A_005"));
                Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("text TimeLimitTitle"));
                return;
            }
            Assert.Empty(Printed("♪ Sounds/Voice/Voice_A_005"));
            Assert.True(Scenario.m_isPause);
            Assert.Contains("text TimeLimitTitle: Your free listening time is over", Screen());
            Assert.Contains("text TimeLimitText: To hear the rest\\nunlock unlimited play\\n", Screen());

            // The unlock button sets the in-game unlock switch, and the menu scene that follows
            // shows the store purchase button.
            Run("tap UnlockButton");
            Assert.True(SceneManager.Instance.m_isInGameUnlock);
            Run("wait 1.2");
            Assert.Equal("Menu", Host.SceneName);
            Run("wait 2");
            Assert.Contains("button StorePurchaseButton#1", Screen());
        }
    }
}
