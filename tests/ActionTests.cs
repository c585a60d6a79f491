/*
 * Drives the game scene through scripted input commands ("wait", "touch", "swipe", "down", "move",
 * "up", "tap") and checks three things: the log lines printed by the host, the screen dump, and
 * fields on the scenario, action and heartbeat managers. Each test starts either from a named
 * script line or from a route letter. Many tests then wait for a voice or sound line, because
 * those lines mark where the script has reached. The minigame helper steps single frames and polls
 * the target position, so hits and misses do not depend on timing guesses.
 */
using System;
using System.Linq;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class ActionTests : GameTest
    {
        private static ScenarioManager Scenario { get { return ScenarioManager.Instance; } }
        private static ScenarioActionManager ActionManager { get { return ScenarioActionManager.Instance; } }

        //! セーブの位置から始める
        private static void StartAt(string line_)
        {
            // The setup callback overwrites the saved scenario index with the line of the given
            // script entry, so play resumes at that voice instead of at the top of the script.
            StartGame(string.Empty, data_ => data_.m_nowScenarioIndex = ScriptLine(line_));
        }

        [Fact]
        public void YesNoAnswersBySwipeShowsTheIconsAndRewindCancels()
        {
            StartAt("Voice_A_004");
            WaitFor("♪ Sounds/Voice/Voice_A_004 1");
            // After three seconds, three touches spaced 1.5 seconds apart clear the tap-wait
            // before Voice_A_005, as TapWaitPlaysAListedSoundForEachTapThenGoesOn checks on its
            // own.
            Run("wait 3", "touch 540 900", "wait 1.5", "touch 540 900", "wait 1.5", "touch 540 900");
            WaitFor("♪ Sounds/Voice/Voice_A_005 1");
            Run("wait 0.5");
            Assert.Contains("image IconFront1: Texture_FlagIconMoon", Screen());
            Assert.Contains("image IconFront3: Texture_FlagIconSun", Screen());
            Assert.Contains("♪ Sounds/SE/SE_SelectFlagView 1", Host.Lines);

            // A 100 px swipe, and a drag that is held 0.6 seconds before release, must not answer.
            // The ten-second wait then shows Voice_A_005 repeating (count 2) while no Yes or No
            // sound plays.
            Run("swipe 540 600 540 700", "down 540 600", "wait 0.6", "move 540 1200", "up", "wait 10");
            Assert.Empty(Printed("♪ Sounds/SE/SE_SelectYes"));
            Assert.Empty(Printed("♪ Sounds/SE/SE_SelectNo"));
            Assert.Equal(2, Printed("♪ Sounds/Voice/Voice_A_005").Count);

            // A 600 px downward swipe picks Yes, which leaves answer 1, door 1 and love 2.
            Run("swipe 540 600 540 1200");
            Assert.Single(Printed("♪ Sounds/SE/SE_SelectYes"));
            Run("wait 0.1");
            Assert.Contains("image IconFront1: Texture_FlagIconMoon", Screen());
            WaitFor("♪ Sounds/Voice/Voice_A_006 1", 3);
            Assert.Equal(1, Scenario.m_dictionaryFlag["answer"]);
            Assert.Equal(1, Scenario.m_dictionaryFlag["door"]);
            Assert.Equal(2, Scenario.m_dictionaryFlag["love"]);

            // Rewind returns to Voice_A_005 and restores door to 0 and love to 1, so the flag
            // changes made by the choice are undone with it.
            Run("tap Rewind");
            WaitFor("♪ Sounds/Voice/Voice_A_005 1", 3, 3);
            Assert.Equal(0, Scenario.m_dictionaryFlag["door"]);
            Assert.Equal(1, Scenario.m_dictionaryFlag["love"]);

            // This swipe moves 600 px across but only 50 px down, and it picks No, which sets
            // answer and door to 2.
            Run("wait 0.5", "swipe 300 900 900 950");
            Assert.Single(Printed("♪ Sounds/SE/SE_SelectNo"));
            WaitFor("♪ Sounds/Voice/Voice_A_007 1", 3);
            Assert.Equal(2, Scenario.m_dictionaryFlag["answer"]);
            Assert.Equal(2, Scenario.m_dictionaryFlag["door"]);
        }

        [Fact]
        public void RewindDuringTheChoiceCancelsIt()
        {
            StartAt("Voice_A_004");
            WaitFor("♪ Sounds/Voice/Voice_A_004 1");
            Run("wait 3", "touch 540 900", "wait 1.5", "touch 540 900", "wait 1.5", "touch 540 900");
            WaitFor("♪ Sounds/Voice/Voice_A_005 1");
            Run("wait 0.5", "tap Rewind", "wait 0.2");
            // Rewinding while the choice is open clears the select action and replays Voice_A_004
            // one more time.
            Assert.True(ActionManager.m_scenarioActionSelect == null);
            Assert.Equal(2, Printed("♪ Sounds/Voice/Voice_A_004").Count);
        }

        [Fact]
        public void TapWaitPlaysAListedSoundForEachTapThenGoesOn()
        {
            StartAt("Voice_A_004");
            WaitFor("♪ Sounds/Voice/Voice_A_004 1");
            Run("wait 3");
            Assert.Contains("image CircleNormal: Texture_Circle", Screen());
            Assert.DoesNotContain("button Bookmark#1", Screen());
            for (int i = 0; i < 3; i++)
            {
                Run("touch 540 900", "wait 1.5");
            }
            // Each touch plays one of two knock sounds, so the count covers both names together
            // and must come to exactly 3.
            Assert.Equal(3, Host.Lines.Count(line_ => line_ == "♪ Sounds/Voice/Voice_A_Knock 1" || line_ == "♪ Sounds/SE/SE_Knock 1"));
            WaitFor("♪ Sounds/Voice/Voice_A_005 1", 3);
        }

        [Fact]
        public void PopupFadesInAndItsButtonClosesIt()
        {
            StartAt("Voice_A_006");
            WaitFor("♪ Sounds/SE/SE_Popup 1");
            Assert.Contains("text PopupText: Battery is running low", Screen());
            // A tap that comes before the popup has faded in is refused with a "button disabled"
            // log line. After 1.2 seconds the OK label is showing and the same tap goes through.
            Run("tap ButtonR");
            Assert.Contains("tap ButtonR: button disabled", Host.Lines);
            Run("wait 1.2");
            Assert.Contains("text ButtonLabelR: OK", Screen());
            Run("tap ButtonR");
            WaitFor("♪ Sounds/SE/SE_Crack 1", 3);
            Assert.True(ActionManager.m_scenarioActionPopup == null);
            // Closing this popup with its right button leads on to the crack effect and leaves the
            // heart beating.
            Assert.False(EffectHeartbeatManager.Instance.m_isDead);
        }

        [Fact]
        public void KillPopupShowsTheCurseErrorAndStopsTheHeart()
        {
            StartGame("F");
            WaitFor("♪ Sounds/SE/SE_Popup 1");
            // In route F, the left popup button leads to the curse error.
            Run("wait 1.2", "tap ButtonL");
            WaitFor("♪ Sounds/SE/SE_CurseError 1", 3);
            Run("wait 1");
            Assert.Contains(Screen(), line_ => line_.StartsWith("text CurseErrorText: FATAL ERROR"));
            Assert.False(EffectHeartbeatManager.Instance.m_isDead);
            // The heart is still beating one second after the curse sound and has stopped after
            // seven more seconds.
            Run("wait 7");
            Assert.True(EffectHeartbeatManager.Instance.m_isDead);
            WaitFor("♪ Sounds/Voice/Voice_F_002 1", 6);
        }

        //! 的がセーフゾーンに来るまで待つ
        private static void WaitTarget(bool isInside_)
        {
            // Steps at most 300 frames. When isInside_ is true it waits until the target's
            // absolute position drops below 0.12; when false it waits until the position rises
            // above 0.6. For example, with isInside_ true, 0.3 keeps stepping and 0.1 stops. The
            // 300-frame cap ends the wait even if the condition is never met.
            for (int i = 0; i < 300 && (isInside_ ? Math.Abs(ActionManager.m_scenarioActionMiniGame.m_movePoint) >= 0.12f : Math.Abs(ActionManager.m_scenarioActionMiniGame.m_movePoint) <= 0.6f); i++)
            {
                Host.Frame();
            }
        }

        [Fact]
        public void MiniGamePassesFiveTargetsOrFailsAfterThreeLives()
        {
            StartAt("Voice_A_009");
            WaitFor("♪ Sounds/Voice/Voice_A_009 1");
            Run("wait 3");
            Assert.Contains("image Life3: Texture_Life", Screen());
            // Waiting for the target to leave and then return to the safe zone places the touch
            // inside it, so the touch counts as the first hit (Clear1).
            WaitTarget(false);
            WaitTarget(true);
            Run("touch 540 900", "wait 0.5");
            Assert.Contains("image Clear1: Texture_MiniGameTarget", Screen());
            // Each touch made while the target is out of the zone costs one life. With 4 - life,
            // lives 3, 2 and 1 check that Life1, Life2 and Life3 disappear in that order.
            for (int life = 3; life > 0; life--)
            {
                WaitTarget(false);
                Run("touch 540 900", "wait 2.5");
                Assert.DoesNotContain("image Life" + (4 - life) + ": Texture_Life", Screen());
                Assert.Contains("♪ Sounds/SE/SE_MiniGameFailed 1", Host.Lines);
            }
            Run("wait 2.5");
            // Losing all three lives stores game flag 2; five hits store 1, as the second run
            // shows.
            Assert.Equal(2, Scenario.m_dictionaryFlag["game"]);

            // The host is reset so the second run starts with an empty log.
            Host.Reset();
            StartAt("Voice_A_009");
            WaitFor("♪ Sounds/Voice/Voice_A_009 1");
            Run("wait 3");
            for (int target = 0; target < 5; target++)
            {
                WaitTarget(false);
                WaitTarget(true);
                Run("touch 540 900", "wait 0.8");
            }
            Run("wait 2.5");
            Assert.Equal(5, Printed("♪ Sounds/SE/SE_MiniGameHit").Count);
            Assert.Equal(1, Scenario.m_dictionaryFlag["game"]);
        }

        [Fact]
        public void CrackScreenSoundEffectAndWaitFrameRunInTurn()
        {
            StartAt("Voice_A_006");
            WaitFor("♪ Sounds/SE/SE_Popup 1");
            Run("wait 1.2", "tap ButtonL");
            WaitFor("♪ Sounds/SE/SE_Crack 1");
            // Times are measured from the crack sound. The glass sound must follow 2.0 to 2.3
            // seconds later, with the crack image already gone. Voice_A_008 must then follow 1.0
            // to 1.2 seconds after the glass sound.
            float start = Host.Time;
            Run("wait 1");
            Assert.Contains("image ScenarioCrackScreen(Clone): Texture_Crack", Screen());
            WaitFor("♪ Sounds/SE/SE_Glass 1", 4);
            Assert.InRange(Host.Time - start, 2.0f, 2.3f);
            Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("image ScenarioCrackScreen"));
            float glass = Host.Time;
            WaitFor("♪ Sounds/Voice/Voice_A_008 1", 3);
            Assert.InRange(Host.Time - glass, 1.0f, 1.2f);
        }

        [Fact]
        public void TheLastLineFadesOutWhenTheEndingStarts()
        {
            StartGame("B");
            WaitFor("♪ Sounds/Voice/Voice_B_003 1", 20);
            // A 1.5-second hold on route B's last voice moves on to the ending.
            Run("down 540 900", "wait 1.5", "up");
            WaitFor("♪ Sounds/BGM/BGM_001 1", 5);
            Assert.Equal(0f, ActionManager.m_scenarioTextGrid.m_canvasGroup.alpha);
            Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("text Grid"));
        }

        [Fact]
        public void RouteEndSavesTheRouteRollsTheStaffAndReturnsToTitle()
        {
            StartGame("B");
            WaitFor("♪ Sounds/BGM/BGM_001 1", 20);
            Assert.True(LocalSaveData.m_data.m_RouteInfo.m_isRouteB);
            Assert.False(LocalSaveData.m_data.m_RouteInfo.m_isRouteE);
            // The footer group is already hidden (alpha 0) when the ending music starts.
            Assert.Equal(0f, Fotter.Instance.m_group.alpha);
            Run("wait 2.5");
            Assert.Contains(Screen(), line_ => line_.StartsWith("text QuotationText: <size=65><color=#ffffff>It was your hand\\nthat brought the light back."));
            Run("wait 5");
            Assert.Contains("text RouteEndText: Route B end...", Screen());
            Run("wait 9");
            Assert.Contains("image EndingLogo125: Texture_Logo125", Screen());
            Run("wait 10");
            Assert.Equal("Title", Host.SceneName);

            Host.Reset();
            // Passes true as the third argument, the same switch the trial test uses for its
            // bought case.
            StartGame("F", null, true);
            WaitFor("♪ Sounds/SE/SE_Popup 1");
            Run("wait 1.2", "tap ButtonL");
            WaitFor("♪ Sounds/Voice/Voice_F_002 1", 15);
            WaitFor("♪ Sounds/BGM/BGM_001 1", 5);
            Assert.True(EffectHeartbeatManager.Instance.m_isDead);
            Assert.True(LocalSaveData.m_data.m_RouteInfo.m_isRouteF);
            // After the ending, two touches and a short wait return to the title scene.
            Run("wait 9", "touch 540 900", "touch 540 900", "wait 1.8");
            Assert.Equal("Title", Host.SceneName);
        }
    }
}
