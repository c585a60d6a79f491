/*
 * Menu-scene tests for the scenario list, options, playlist, bookmark list, social screen and
 * system-voice purchase. Each test seeds save data through StartMenu, sends taps, swipes and waits
 * as command strings, then checks screen lines, printed sound lines or LocalSaveData. When a test
 * needs a second launch, it calls Host.Reset, saves the purchase list again, and reopens the
 * scene.
 */
using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        private static MenuManager Menu { get { return MenuManager.Instance; } }

        //! メニューを開く（英語、2つのしおり）
        private static void StartMenu(System.Action<LocalSaveData.SaveData> setup_ = null)
        {
            // Seeds English and a non-first launch. It also seeds two bookmarks: index 2 dated
            // earlier and index 1 an hour later. setup_ runs after this, so a test can add to
            // these bookmarks. The 1.5 second wait lets the menu finish opening.
            Start("Menu", data_ =>
            {
                data_.m_langauge = "English";
                data_.m_isFristLaunch = false;
                data_.m_bookmarkInfo = new System.Collections.Generic.List<LocalSaveData.SaveDataBookmarkInfo>
                {
                    new LocalSaveData.SaveDataBookmarkInfo(2, new System.DateTime(2026, 12, 10, 10, 0, 0).ToString()),
                    new LocalSaveData.SaveDataBookmarkInfo(1, new System.DateTime(2026, 12, 10, 11, 0, 0).ToString()),
                };
                setup_?.Invoke(data_);
            });
            Run("wait 1.5");
        }

        [Fact]
        public void ScenarioListLocksContinueAndRoutesAndShowsTheReadingRate()
        {
            StartMenu(data_ =>
            {
                data_.m_RouteInfo.m_isRouteC = true;
                data_.m_nowScenarioIndex = 20;
                data_.m_listScenarioFlag.Add(new LocalSaveData.SaveDataScenarioFlagInfo("love", 5));
                data_.m_listReadingRateFilename.AddRange(new[] { "Voice_A_001", "Voice_A_002", "Voice_A_003" });
            });
            // The number after a sound path is its playback volume, here 1.
            Assert.Contains("♪ Sounds/BGM/BGM_003 1", Host.Lines);
            Run("tap ScenarioList", "wait 1");
            Assert.Contains("text ReadingRate: 11.5 %", Screen());
            Assert.Contains("text RouteCText: Route C The shut door", Screen());
            // Only routes A and C get buttons, because route C is the only route flag the setup
            // turns on.
            Assert.Equal(new[] { "button RouteA#1", "button RouteC#1" }, Screen().Where(line_ => line_.StartsWith("button Route")));
            Run("tap Continue");
            // Continue stays locked without a purchase, even though a scenario index of 20 is
            // saved.
            Assert.Contains("tap Continue: button not interactable", Host.Lines);

            Run("tap RouteC");
            // Choosing a route clears the flags and resets the index at once, before the scene
            // change.
            Assert.Empty(LocalSaveData.m_data.m_listScenarioFlag);
            Assert.Equal(0, LocalSaveData.m_data.m_nowScenarioIndex);
            Run("wait 1.2");
            Assert.Equal("Game", Host.SceneName);
            WaitFor("♪ Sounds/Voice/Voice_C_001 1", 6);

            Host.Reset();
            LocalSaveData.IAPLoad();
            // The purchase is added after Host.Reset and saved, so the second StartMenu launch has
            // product number 1 owned.
            LocalSaveData.m_iapData.m_listPurchaseProduct.Add(1);
            LocalSaveData.IAPSave();
            // The saved index is the command position of Voice_A_003. Continue therefore starts
            // there, which is why Voice_A_001 never plays.
            StartMenu(data_ => data_.m_nowScenarioIndex = ScriptLine("Voice_A_003"));
            Run("tap ScenarioList", "wait 1", "tap Continue", "wait 1.2");
            Assert.Equal("Game", Host.SceneName);
            WaitFor("♪ Sounds/Voice/Voice_A_003 1", 6);
            Assert.Empty(Printed("♪ Sounds/Voice/Voice_A_001"));
        }

        [Fact]
        public void OptionsCycleAreSavedAndReachTheSounds()
        {
            StartMenu(data_ => { data_.m_voiceVolume = 9; data_.m_soundVolume = 10; data_.m_bgmType = 3; });
            Run("tap Option");
            Assert.True(GameObject.Find("Option").transform.localScale.x > 1.05f);
            Assert.Contains("~ vibrate LightImpact", Host.Lines);
            Assert.Contains("♪ Sounds/SE/SE_Decision 1", Host.Lines);
            Run("wait 1");
            Assert.Equal(1f, GameObject.Find("Option").transform.localScale.x);
            Assert.Contains("text VibrateText: Vibration [ON]", Screen());

            // Two voice taps go 9 → 10 → 1, and one sound tap goes 10 → 1, so levels wrap from 10
            // to 1. BGM type 3 → 4 shows "[-]" and stops the music.
            Run("tap Vibrate", "tap VoiceVolume", "tap VoiceVolume", "tap SoundVolume", "tap BGM");
            Assert.Contains("text VibrateText: Vibration [OFF]", Screen());
            Assert.Contains("text VoiceVolumeText: Voice volume [1]", Screen());
            Assert.Contains("text SoundVolumeText: Sound volume [1]", Screen());
            Assert.Contains("text BGMText: Music [-]", Screen());
            // Reads the raw PlayerPrefs JSON, which proves each tap saved at once rather than only
            // on leaving.
            var saved = JsonUtility.FromJson<LocalSaveData.SaveData>(PlayerPrefs.GetString("SaveData", string.Empty));
            Assert.False(saved.m_isVibrationEnable);
            Assert.Equal(new[] { 1, 1, 4 }, new[] { saved.m_voiceVolume, saved.m_soundVolume, saved.m_bgmType });
            Assert.False(SoundManager.Instance.IsNowBgmPlaying(0));
            Host.Lines.Clear();
            Run("tap BGM");
            Assert.Contains("♪ Sounds/BGM/BGM_003 0.1", Host.Lines);
            // Vibration was switched off above, so this tap prints no vibrate line.
            Assert.Empty(Printed("~ vibrate"));

            // Each tap moves one language along, from English through Traditional, Simplification
            // and Japanese back to English. The fifth tap gives Traditional labels.
            foreach (var (language, option) in new[] { ("Traditional", "語音音量"), ("Simplification", "语音音量"), ("Japanese", "声の音量"), ("English", "Voice volume") })
            {
                Run("tap Language");
                Assert.Equal(language, LocalSaveData.m_data.m_langauge);
                Assert.Contains("text VoiceVolumeText: " + option + " [1]", Screen());
            }
            Run("tap Language");
            Assert.Contains("text HelpText: 說明", Screen());
            Assert.Contains("text BackLabel: 返回", Screen());

            Run("tap Help", "wait 0.5");
            var scroll = GameObject.Find("ScrollText1").GetComponent<UnityEngine.UI.Text>();
            // The help text's rect height is set to its preferred height so the whole text can
            // scroll.
            Assert.Equal(scroll.preferredHeight, scroll.rectTransform.sizeDelta.y);
            Assert.Contains("♪ Sounds/SE/SE_Decision 0.1", Host.Lines);
            Assert.Contains(Screen(), line_ => line_.StartsWith("text ScrollText1: 玩法"));
            Assert.DoesNotContain("button Vibrate#1", Screen());
            Run("tap Back", "wait 0.5");
            Assert.DoesNotContain(Screen(), line_ => line_.StartsWith("text ScrollText1"));
            Assert.Contains("button Vibrate#1", Screen());
            Run("tap Licence", "wait 0.5");
            Assert.Contains(Screen(), line_ => line_.StartsWith("text ScrollText2: Copyright More Mountains"));
            // The three Backs close the licence, then options, then leave the menu for Title.
            Run("tap Back", "wait 0.5", "tap Back", "wait 0.5", "tap Back", "wait 1.2");
            Assert.Equal("Title", Host.SceneName);
        }

        [Fact]
        public void PlaylistSelectPlaysInOrderAndTheDeleteSwipeEmptiesIt()
        {
            StartMenu(data_ =>
            {
                // Playlist 0 holds bookmarks 1 and 2. Playlist 1 points at index 7, which no
                // seeded bookmark has.
                data_.m_listPlaylist.Add(new LocalSaveData.SaveDataPlaylist());
                data_.m_listPlaylist[0].m_listPlaylistEntryInfo.Add(new LocalSaveData.SaveDataPlaylistEntry(1, 1));
                data_.m_listPlaylist[0].m_listPlaylistEntryInfo.Add(new LocalSaveData.SaveDataPlaylistEntry(2, 0));
                data_.m_listPlaylist.Add(new LocalSaveData.SaveDataPlaylist());
                data_.m_listPlaylist[1].m_listPlaylistEntryInfo.Add(new LocalSaveData.SaveDataPlaylistEntry(7, 0));
            });
            // After load, the entry for the missing index 7 is gone.
            Assert.Empty(LocalSaveData.m_data.m_listPlaylist[1].m_listPlaylistEntryInfo);

            Run("tap Playlist", "wait 1");
            Assert.Equal(5, Screen().Count(line_ => line_.StartsWith("button MenuPlaylistItem#")));
            Assert.Contains("text SerifText: Hello... can　...", Screen());
            Run("tap MenuPlaylistItem#1", "wait 6");
            // Play follows m_playNo, not list order: entry (2,0) plays before (1,1). Each printed
            // path is split down to its file name, e.g. "Voice_A_002".
            Assert.Equal(new[] { "Voice_A_002", "Voice_A_001" }, Printed("♪ Sounds/Voice/").Select(line_ => line_.Split('/')[2].Split(' ')[0]));

            // A rightward swipe reveals the delete button. Deleting empties the entries, and all
            // five items then show "-".
            Run("swipe 300 800 700 800 MenuPlaylistItem#1", "wait 0.3", "tap DeleteButton#1");
            Assert.Empty(LocalSaveData.m_data.m_listPlaylist[0].m_listPlaylistEntryInfo);
            Assert.Equal(5, Screen().Count(line_ => line_ == "text SerifText: -"));
        }

        [Fact]
        public void BookmarkListSortsRegistersRenumbersAndDeletes()
        {
            // Adds a third bookmark at Voice_B_002's command position, dated an hour before the
            // other two.
            StartMenu(data_ => data_.m_bookmarkInfo.Add(new LocalSaveData.SaveDataBookmarkInfo(ScriptLine("Voice_B_002"), new System.DateTime(2026, 12, 10, 9, 0, 0).ToString())));
            Run("tap Playlist", "wait 1", "tap MenuPlaylistItem#2", "tap Skip", "wait 0.5");
            // Strips the 15-character "text CellText: " prefix.
            System.Func<string[]> cells = () => Screen().Where(line_ => line_.StartsWith("text CellText: ")).Select(line_ => line_.Substring(15)).ToArray();
            Assert.Equal(new[] { "Your voice f　...", "It is so col　...", "Hello... can　..." }, cells());
            Assert.Contains("image SkipIcon: Texture_FotterSortRegister", Screen());
            Run("tap Skip");
            // Each Skip tap moves the sort on, from Register through Length and Name back to
            // Register. The icon names the current sort, and under Name the cells are
            // alphabetical.
            Assert.Equal(new[] { "It is so col　...", "Your voice f　...", "Hello... can　..." }, cells());
            Assert.Contains("image SkipIcon: Texture_FotterSortLength", Screen());
            Run("tap Skip");
            Assert.Contains("image SkipIcon: Texture_FotterSortName", Screen());
            Assert.Equal(new[] { "Hello... can　...", "It is so col　...", "Your voice f　..." }, cells());
            Run("tap Skip");
            Assert.Contains("image SkipIcon: Texture_FotterSortRegister", Screen());

            // Tapping cell 2 plays its voice once and selects it. Registering cells 3, 2 and 1
            // appends them to playlist 1 with play numbers 0, 1 and 2, in tap order.
            Run("tap MenuBookmarkCell#2", "tap Register#3", "tap Register#2", "tap Register#1");
            Assert.Single(Printed("♪ Sounds/Voice/Voice_A_002"));
            Assert.Equal(2, Menu.m_bookmarkManager.m_selectIndex);
            var entries = LocalSaveData.m_data.m_listPlaylist[1].m_listPlaylistEntryInfo;
            Assert.Equal(new[] { (1, 0), (2, 1), (ScriptLine("Voice_B_002"), 2) }, entries.Select(entry_ => (entry_.m_index, entry_.m_playNo)));
            // Registering cell 3 again removes index 1. The rest renumber from 0: (2,0) and (B,1).
            Run("tap Register#3");
            Assert.Equal(new[] { (2, 0), (ScriptLine("Voice_B_002"), 1) }, entries.Select(entry_ => (entry_.m_index, entry_.m_playNo)));

            Run("swipe 300 800 700 800 MenuBookmarkCell#2", "wait 0.3");
            Assert.Contains("button CellDelete#2", Screen());
            // Deleting bookmark 2 also drops its playlist entry and renumbers the last one to play
            // number 0.
            Run("tap CellDelete#2");
            Assert.DoesNotContain(LocalSaveData.m_data.m_bookmarkInfo, bookmark_ => bookmark_.m_index == 2);
            Assert.Equal(new[] { (ScriptLine("Voice_B_002"), 0) }, entries.Select(entry_ => (entry_.m_index, entry_.m_playNo)));
            Assert.Equal(2, cells().Length);
        }

        [Fact]
        public void ARegisteredBookmarkDeletedStaysOutOfItsPlaylistAtTheNextLaunch()
        {
            StartMenu(data_ =>
            {
                data_.m_listPlaylist.Add(new LocalSaveData.SaveDataPlaylist());
                // Bookmark 2 plays first, so deleting it needs the remaining entry renumbered.
                data_.m_listPlaylist[0].m_listPlaylistEntryInfo.Add(new LocalSaveData.SaveDataPlaylistEntry(2, 0));
                data_.m_listPlaylist[0].m_listPlaylistEntryInfo.Add(new LocalSaveData.SaveDataPlaylistEntry(1, 1));
            });
            Run("tap Playlist", "wait 1", "tap MenuPlaylistItem#1", "tap Skip", "wait 0.5", "swipe 300 800 700 800 MenuBookmarkCell#1", "wait 0.3", "tap CellDelete#1");
            Assert.Contains("text CellText: Hello... can　...", Screen());

            Host.Reset();
            // No setup here, so the menu only loads what the first launch saved.
            Start("Menu");
            Run("wait 1.5", "tap Playlist", "wait 1");
            // After relaunch, only bookmark 1 is left, moved to play number 0.
            Assert.Equal(new[] { (1, 0) }, LocalSaveData.m_data.m_listPlaylist[0].m_listPlaylistEntryInfo.Select(entry_ => (entry_.m_index, entry_.m_playNo)));
            Assert.Contains("text SerifText: Hello... can　...", Screen());
        }

        [Fact]
        public void SocialScreenSharesThePlaylistLines()
        {
            StartMenu();
            Run("tap Playlist", "wait 1", "tap MenuPlaylistItem#1", "tap Skip", "wait 0.5", "tap Bookmark");
            // Bookmark stays locked while the playlist is empty.
            Assert.Contains("tap Bookmark: button not interactable", Host.Lines);
            Run("tap Register#2", "tap Register#1", "tap Bookmark", "wait 0.2");
            // The two registered lines are joined in play order.
            Assert.Contains("text SocialText: Hello... can you hear me?\\nIt is so cold tonight.", Screen());
            Run("tap Share");
            // Exactly one url line is printed. Its text is percent-encoded: space as %20, "?" as
            // %3F and the line break as %0A.
            Assert.Equal("url https://twitter.com/intent/tweet?text=Hello...%20can%20you%20hear%20me%3F%0AIt%20is%20so%20cold%20tonight.", Assert.Single(Printed("url ")));
            Run("tap Close");
            // Close removes the screen, so Instance compares equal to null.
            Assert.True(SocialScreen.Instance == null);
        }

        [Fact]
        public void SystemVoicesJoinTheBookmarksOnlyWithProduct2()
        {
            StartMenu();
            Run("tap Playlist", "wait 1", "tap MenuPlaylistItem#1", "tap Skip", "wait 0.5");
            // Without product 2, only the two seeded bookmarks are in the list.
            Assert.Equal(2, Menu.m_bookmarkManager.m_dicData.Count);

            Host.Reset();
            LocalSaveData.IAPLoad();
            LocalSaveData.m_iapData.m_listPurchaseProduct.Add(2);
            LocalSaveData.IAPSave();
            StartMenu();
            Run("tap Playlist", "wait 1", "tap MenuPlaylistItem#1", "tap Skip", "wait 0.5");
            // With product 2, the four system voices 2000 to 2003 join, giving 6.
            Assert.Equal(6, Menu.m_bookmarkManager.m_dicData.Count);
            Assert.Equal(new[] { 2000, 2001, 2002, 2003 }, LocalSaveData.m_data.m_systemVoiceInfo.Select(voice_ => voice_.m_index));
            // Finds the "Good morning" cell by its text and turns its position into a 1-based
            // number. It must fall in 3 to 6, outside the first two cells.
            int cell = Screen().Where(line_ => line_.StartsWith("text CellText: ")).ToList().IndexOf("text CellText: Good morning　...") + 1;
            Assert.InRange(cell, 3, 6);

            Run("tap MenuBookmarkCell#" + cell);
            Assert.Contains("♪ Sounds/Voice/Voice_Launch_Morning 1", Host.Lines);
            Run("tap Register#" + cell, "swipe 300 800 700 800 MenuBookmarkCell#" + cell, "wait 0.3");
            // Registering adds index 2000 to playlist 0.
            Assert.Equal(2000, Assert.Single(LocalSaveData.m_data.m_listPlaylist[0].m_listPlaylistEntryInfo).m_index);
            // The swipe shows no delete button, so system voices cannot be deleted from the list.
            Assert.DoesNotContain("button CellDelete#" + cell, Screen());
        }
    }
}
