/*
 * Title-scene tests for the first and later launches, the hour check that picks launch voices, and
 * touch effects. Each launch test starts Title with edited save data, waits, then checks screen
 * lines, printed sounds and the scene name. The touch test drives down, up, touch and swipe
 * commands and checks tap effects and the swipe sound's source.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class TitleTests : GameTest
    {
        [Fact]
        public void FirstLaunchShowsTheStudioLogoAndTheFakeUiThenGoesToGame()
        {
            Start("Title", data_ => data_.m_langauge = "English");
            Run("wait 2.5");
            // On a first launch, the studio logo shows within 2.5 seconds. Logo125 does not
            // appear, and the start button shows by 8 seconds.
            Assert.Contains("image LaunchLogoImage: Texture_LaunchLogo", Screen());
            Run("wait 5.5");
            Assert.Contains("button StartButton#1", Screen());
            Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("image Logo125"));

            Run("tap StartButton", "wait 3");
            Assert.Contains("text FakeText: Incoming call...", Screen());
            Assert.Contains("♪ Sounds/SE/SE_Decision 1", Host.Lines);
            // The start tap leads to the fake call screen, the decision sound, and the noise BGM
            // at volume 0. No launch voice plays before Game loads.
            Assert.Contains("♪ Sounds/BGM/BGM_Noise 0", Host.Lines);
            Run("wait 9");
            Assert.Equal("Game", Host.SceneName);
            Assert.Empty(Printed("♪ Sounds/Voice/Voice_Launch"));
        }

        [Fact]
        public void LaterLaunchPlaysALaunchVoiceAndGoesToMenu()
        {
            Start("Title", data_ => data_.m_isFristLaunch = false);
            Run("wait 3");
            // A later launch plays exactly one launch voice within 3 seconds and shows Logo125 in
            // place of the studio logo.
            Assert.Single(Printed("♪ Sounds/Voice/Voice_Launch_"));
            Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("image LaunchLogoImage"));
            Assert.Contains("image Logo125: Texture_Logo125", Screen());

            Run("tap StartButton", "wait 3");
            Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("text FakeText"));
            Run("wait 6");
            // Skips the fake call screen and reaches Menu 9 seconds after the start tap.
            Assert.Equal("Menu", Host.SceneName);
        }

        [Fact]
        public void LaunchVoicesFollowTheHourRangesAcrossMidnightToo()
        {
            int hour = DateTime.Now.Hour;
            MasterDataLaunchVoice masterData = new MasterDataLaunchVoice();
            // The end hour is exclusive. "now" covers the current hour, and "later" starts one
            // hour on, so it is left out.
            masterData.m_listLaunchVoice.Add(new MasterDataLaunchVoiceInfo { m_filename = "now", m_timezoneStart = hour, m_timezoneEnd = hour + 1 });
            masterData.m_listLaunchVoice.Add(new MasterDataLaunchVoiceInfo { m_filename = "later", m_timezoneStart = (hour + 1) % 24, m_timezoneEnd = (hour + 1) % 24 + 1 });
            // A start above the end wraps past midnight. At hour 14, 14→0 covers 14; at hour 0,
            // 23→1 covers 0.
            masterData.m_listLaunchVoice.Add(new MasterDataLaunchVoiceInfo { m_filename = "midnight", m_timezoneStart = hour == 0 ? 23 : hour, m_timezoneEnd = hour == 0 ? 1 : 0 });
            // Equal start and end match no hour. The result keeps list order.
            masterData.m_listLaunchVoice.Add(new MasterDataLaunchVoiceInfo { m_filename = "notToday", m_timezoneStart = 0, m_timezoneEnd = 0 });

            Assert.Equal(new[] { "now", "midnight" }, masterData.GetNowPlayLaunchVoiceList());
        }

        [Fact]
        public void TouchesShowRipplesAndPlayTheLongTapAndSwipeSounds()
        {
            Start("Title");
            Run("wait 1", "down 540 900");
            // A press starts an updating ripple at the touch position.
            Assert.Contains(TapEffectManager.Instance.m_listCircleEffect, effect_ => effect_.m_isUpdate && effect_.transform.localPosition.x == 540 && effect_.transform.localPosition.y == 900);
            Run("up");
            Host.Lines.Clear();

            // Lines are cleared first, so a quick touch or a 0.2 second hold plays no long-tap
            // sound, while a 1 second hold plays it once.
            Run("touch 540 900", "down 540 900", "wait 0.2", "up");
            Assert.Empty(Printed("♪ Sounds/SE/SE_TapLongAfter"));
            Run("down 540 900", "wait 1", "up");
            Assert.Single(Printed("♪ Sounds/SE/SE_TapLongAfter"));

            Run("swipe 100 900 900 900");
            // Finds the swipe sound's source among the SE parent's children by clip name. It plays
            // at a volume of 0.3 to 1 during the swipe, then fades to 0 and stops within a second.
            AudioSource swip = SoundManager.Instance.m_parentSe.transform.Cast<Transform>().Select(child_ => child_.gameObject.GetComponent<AudioSource>()).First(audio_ => audio_.clip.name == "SE_TapLongSwip");
            Assert.True(swip.isPlaying);
            Assert.InRange(swip.volume, 0.3f, 1f);
            Run("wait 1");
            Assert.Equal(0f, swip.volume);
            Assert.False(swip.isPlaying);

            TapGuard guard = TapGuard.Create();
            // A new TapGuard starts inactive, and SetEnable(true) activates it.
            Assert.False(guard.gameObject.activeSelf);
            guard.SetEnable(true);
            Assert.True(guard.gameObject.activeInHierarchy);
        }
    }
}
