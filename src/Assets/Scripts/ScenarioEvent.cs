/*
 * Implements scenario script commands as static methods. Each method receives one command line,
 * such as ">>SetFlag(name,3)", and splits it on the command prefix, commas and parentheses to get
 * positional arguments. The methods act on shared state in the ScenarioManager singleton: the flag
 * dictionary, the label dictionary used for jumps, text cached per line and the current
 * m_scenarioIndex. Jump commands write m_scenarioIndex directly. Coroutine commands spawn a UI
 * action, yield until its end flag is set, then clean up, and several of them return early when
 * rewind or skip is raised. int.Parse and float.Parse throw on malformed numbers; WaitFrame uses
 * TryParse and logs an error instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScenarioEvent : MonoBehaviour
{
    public static IEnumerator PlayVoice(string commandText_, int lineIndex_)
    {
        // Resets the text grid side space to 25, the value SetSunMoonFlag uses when no icons are
        // shown.
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioTextGrid.SetGridSideSpace(25);

        // Format ">>PlayVoice(file,wait,heart)…": ">>PlayVoice(v01,1.5,2);" splits into "", "v01",
        // "1.5", "2", ";", and only elements 1 to 3 are used.
        string[] splitArray = commandText_.Split(new string[] { ">>PlayVoice(", ",", ")" }, System.StringSplitOptions.None);
        string voiceFilename = splitArray[1];
        // Invariant culture makes a decimal point parse the same under any system locale.
        float waitFrame = float.Parse(splitArray[2], System.Globalization.CultureInfo.InvariantCulture);
        float heartSpeed = float.Parse(splitArray[3], System.Globalization.CultureInfo.InvariantCulture);

        // Records the voice file name once in saved data, keeping the list free of duplicates.
        if (!LocalSaveData.m_data.m_listReadingRateFilename.Contains(voiceFilename))
        {
            LocalSaveData.m_data.m_listReadingRateFilename.Add(voiceFilename);
        }

        // Per-language text is parsed only the first time this line index is seen, then cached in
        // m_dictionaryText. The text from the first double quote onward is split on quotes, and
        // each language takes the segment whose index equals its enum integer value; End is
        // skipped.
        if (!BaseSingleton<ScenarioManager>.Instance.m_dictionaryText.ContainsKey(lineIndex_))
        {
            string text = commandText_.Substring(commandText_.IndexOf("\""));
            string[] textArray = text.Split(new string[] { "\"" }, System.StringSplitOptions.None);

            Dictionary<ScenarioManager.LanguageType, string> dictionaryText = new Dictionary<ScenarioManager.LanguageType, string>();

            foreach (ScenarioManager.LanguageType enumValue in System.Enum.GetValues(typeof(ScenarioManager.LanguageType)))
            {
                if (enumValue == ScenarioManager.LanguageType.End)
                {
                    continue;
                }

                text = textArray[(int)enumValue];
                dictionaryText.Add(enumValue, text);
            }
            BaseSingleton<ScenarioManager>.Instance.m_dictionaryText.Add(lineIndex_, dictionaryText);
        }

        BaseSingleton<EffectHeartbeatManager>.Instance.SetPlaySpeed(heartSpeed);
        BaseSingleton<SoundManager>.Instance.StopVoice();
        BaseSingleton<SoundManager>.Instance.PlayVoice(voiceFilename);
        // The voice length is passed to the text grid only after playback has started.
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioTextGrid.SetTextVoiceTime(BaseSingleton<SoundManager>.Instance.GetVoiceTime());

        // Blocks until the voice stops. A route change reported by ScenarioGroan jumps to the
        // ROUTE_D label and starts a noise transition, and m_isChangeRouteD makes this happen only
        // once. Rewind or skip stops the voice and ends the command early.
        while (BaseSingleton<SoundManager>.Instance.IsNowVoicePlaying())
        {
            if (BaseSingleton<ScenarioGroan>.Instance.IsRouteChange() && !BaseSingleton<ScenarioManager>.Instance.m_isChangeRouteD)
            {
                GoToLabel(">>GoToLabel(ROUTE_D);");
                BaseSingleton<SceneManager>.Instance.StartNoiceTransition(true);
                BaseSingleton<ScenarioManager>.Instance.m_isChangeRouteD = true;
                BaseSingleton<ScenarioGroan>.Instance.m_voiceType = ScenarioGroan.GroanVoiceType.TypeDEF;
                yield break;
            }
            else
            {
                if (BaseSingleton<ScenarioManager>.Instance.m_isRewind || BaseSingleton<ScenarioManager>.Instance.m_isSkip)
                {
                    BaseSingleton<SoundManager>.Instance.StopVoice();
                    yield break;
                }
            }

            yield return 0;
        }

        // Then waits waitFrame more, counted in seconds because it sums Time.deltaTime, with the
        // same route-change and rewind/skip exits as above.
        float scenarioFrame = 0;
        while (scenarioFrame < waitFrame)
        {
            if (BaseSingleton<ScenarioGroan>.Instance.IsRouteChange() && !BaseSingleton<ScenarioManager>.Instance.m_isChangeRouteD)
            {
                GoToLabel(">>GoToLabel(ROUTE_D);");
                BaseSingleton<SceneManager>.Instance.StartNoiceTransition(true);
                BaseSingleton<ScenarioManager>.Instance.m_isChangeRouteD = true;
                BaseSingleton<ScenarioGroan>.Instance.m_voiceType = ScenarioGroan.GroanVoiceType.TypeDEF;
                yield break;
            }

            scenarioFrame += Time.deltaTime;

            if (BaseSingleton<ScenarioManager>.Instance.m_isRewind || BaseSingleton<ScenarioManager>.Instance.m_isSkip)
            {
                BaseSingleton<SoundManager>.Instance.StopVoice();
                yield break;
            }

            yield return 0;
        }
    }

    public static void GoToLabel(string commandText_)
    {
        // The label name is the text between ">>GoToLabel(" and ")". The index is set to one less
        // than the label's stored value, and an unknown label leaves the index unchanged.
        string[] splitArray = commandText_.Split(new string[] { ">>GoToLabel(", ")" }, System.StringSplitOptions.None);
        foreach (KeyValuePair<string, int> label in BaseSingleton<ScenarioManager>.Instance.m_dictionaryLabel)
        {
            if (splitArray[1] == label.Key)
            {
                BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex = label.Value - 1;
                return;
            }
        }
    }

    public static void BranchLabel(string commandText_)
    {
        // Format ">>BranchLabel(flag op value){yes,no}": ">>BranchLabel(score>3){A,B}" splits into
        // "", "score>3", "A,B", "".
        string[] splitArray = commandText_.Split(new string[] { ">>BranchLabel(", "){", "}" }, System.StringSplitOptions.None);
        bool result = true;

        string branchFlag = splitArray[1];
        string[] splitBranchFlagArray = branchFlag.Split(new string[] { "==", "!=", ">", "<" }, System.StringSplitOptions.None);
        string flagname = splitBranchFlagArray[0];
        // Dictionary indexing throws KeyNotFoundException if the flag name is absent.
        int curFlagInt = BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagname];
        int checkFlagInt = int.Parse(splitBranchFlagArray[1]);
        // Recovers the operator by splitting the condition on the flag name and both numbers. With
        // score currently 5, "score>3" split on "score", "5" and "3" gives "", ">", "", so element
        // 1 is ">" and the result is 5 > 3, which is true. An unmatched operator leaves result at
        // true.
        string[] splitFomula = branchFlag.Split(new string[] { flagname, curFlagInt.ToString(), checkFlagInt.ToString() }, System.StringSplitOptions.None);
        switch (splitFomula[1])
        {
            case "==":
                result = (curFlagInt == checkFlagInt);
                break;
            case "!=":
                result = (curFlagInt != checkFlagInt);
                break;
            case ">":
                result = (curFlagInt > checkFlagInt);
                break;
            case "<":
                result = (curFlagInt < checkFlagInt);
                break;
        }

        string[] splitSelectLabelArray = splitArray[2].Split(',');
        // True jumps to the first label and false to the second, setting the index the same way
        // GoToLabel does.
        string jumpLabel = result ? splitSelectLabelArray[0] : splitSelectLabelArray[1];
        foreach (KeyValuePair<string, int> label in BaseSingleton<ScenarioManager>.Instance.m_dictionaryLabel)
        {
            if (jumpLabel == label.Key)
            {
                BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex = label.Value - 1;
                return;
            }
        }
    }

    //ルート分岐
    public static bool BranchRoot(string commandText_)
    {
        // Format ">>BranchRoot(flag,value,label)". It jumps only when the flag exists, equals the
        // value and the label is found, returning true with the index one less than the label's
        // value. In every other case the index advances by one and it returns false.
        string[] splitArray = commandText_.Split(new string[] { ">>BranchRoot(", ",", ")" }, System.StringSplitOptions.None);
        string flagname = splitArray[1];
        int checkFlagInt = int.Parse(splitArray[2]);
        string jumpLabel = splitArray[3];

        if (BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag.ContainsKey(flagname))
        {
            int curFlagInt = BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagname];
            if (checkFlagInt != curFlagInt)
            {
                BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex++;
                return false;
            }

            foreach (KeyValuePair<string, int> label in BaseSingleton<ScenarioManager>.Instance.m_dictionaryLabel)
            {
                if (label.Key == jumpLabel)
                {
                    BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex = label.Value - 1;
                    return true;
                }
            }
        }

        BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex++;

        return false;
    }

    private static void UpdateFlagLog()
    {
        // Snapshots every flag into a list keyed by the current m_scenarioIndex, replacing any
        // earlier snapshot for that index.
        List<LocalSaveData.SaveDataScenarioFlagInfo> list = new List<LocalSaveData.SaveDataScenarioFlagInfo>();
        foreach (KeyValuePair<string, int> flag in BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag)
        {
            list.Add(new LocalSaveData.SaveDataScenarioFlagInfo(flag.Key, flag.Value));
        }
        if (BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlagLog.ContainsKey(BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex))
        {
            BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlagLog[BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex] = list;
        }
        else
        {
            BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlagLog.Add(BaseSingleton<ScenarioManager>.Instance.m_scenarioIndex, list);
        }
    }

    //フラグに代入
    public static void SetFlag(string commandText_)
    {
        string[] splitArray = commandText_.Split(new string[] { ">>SetFlag(", ",", ")" }, System.StringSplitOptions.None);
        string flagname = splitArray[1];
        int assignInt = int.Parse(splitArray[2]);

        // Unknown flag names are ignored, but the log snapshot is still taken. A known flag is
        // also written to save data and saved immediately.
        if (BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag.ContainsKey(flagname))
        {
            BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagname] = assignInt;
            LocalSaveData.SetScenarioFlagData(flagname, assignInt);
            LocalSaveData.Save();
        }

        UpdateFlagLog();
    }

    //フラグに加算
    public static void AddFlag(string commandText_)
    {
        string[] splitArray = commandText_.Split(new string[] { ">>AddFlag(", ",", ")" }, System.StringSplitOptions.None);
        string flagname = splitArray[1];
        int assignInt = int.Parse(splitArray[2]);

        if (BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag.ContainsKey(flagname))
        {
            // Adds the amount to the current value and saves the sum; a negative amount subtracts.
            BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagname] += assignInt;
            LocalSaveData.SetScenarioFlagData(flagname, BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagname]);
            LocalSaveData.Save();
        }

        UpdateFlagLog();
    }

    //二択アクション
    public static IEnumerator PlayActionYesNo(string commandText_, string beforeCommand_, int lineIndex_)
    {
        // Format ">>PlayActionYesNo(voice,wait,heart,flag,yesValue,noValue)" followed by quoted
        // text, which is cached per line as in PlayVoice.
        string[] splitArray = commandText_.Split(new string[] { ">>PlayActionYesNo(", ",", ")" }, System.StringSplitOptions.None);
        string voiceFilename = splitArray[1];
        float waitTime = float.Parse(splitArray[2], System.Globalization.CultureInfo.InvariantCulture);
        float heartSpeed = float.Parse(splitArray[3], System.Globalization.CultureInfo.InvariantCulture);
        string flagname = splitArray[4];
        int resultYes = int.Parse(splitArray[5]);
        int resultNo = int.Parse(splitArray[6]);

        if (!LocalSaveData.m_data.m_listReadingRateFilename.Contains(voiceFilename))
        {
            LocalSaveData.m_data.m_listReadingRateFilename.Add(voiceFilename);
        }

        //心拍数倍率
        BaseSingleton<EffectHeartbeatManager>.Instance.SetPlaySpeed(heartSpeed);

        if (!BaseSingleton<ScenarioManager>.Instance.m_dictionaryText.ContainsKey(lineIndex_))
        {
            string text = commandText_.Substring(commandText_.IndexOf("\""));
            string[] textArray = text.Split(new string[] { "\"" }, System.StringSplitOptions.None);

            Dictionary<ScenarioManager.LanguageType, string> dictionaryText = new Dictionary<ScenarioManager.LanguageType, string>();

            foreach (ScenarioManager.LanguageType enumValue in System.Enum.GetValues(typeof(ScenarioManager.LanguageType)))
            {
                if (enumValue == ScenarioManager.LanguageType.End)
                {
                    continue;
                }

                text = textArray[(int)enumValue];
                dictionaryText.Add(enumValue, text);
            }

            BaseSingleton<ScenarioManager>.Instance.m_dictionaryText.Add(lineIndex_, dictionaryText);
        }


        BaseSingleton<SoundManager>.Instance.StopVoice();
        BaseSingleton<SoundManager>.Instance.PlayVoice(voiceFilename);

        // A SetSunMoonFlag command just before this one is applied here, so m_selectIconViewFlag
        // is set before the select UI is created.
        if (beforeCommand_.Contains("SetSunMoonFlag"))
        {
            SetSunMoonFlag(beforeCommand_);
        }

        // Any earlier select UI is destroyed first, so only one exists at a time.
        if (BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect != null)
        {
            Destroy(BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect.gameObject);
        }
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect = ScenarioActionSelect.Create();
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect.gameObject.SetActive(true);
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect.StartUpdate(voiceFilename);
        // Rewind stops the effect circle, destroys the UI and returns without writing the flag.
        while (!BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect.m_isSelectEnd)
        {
            if (BaseSingleton<ScenarioManager>.Instance.m_isRewind)
            {
                BaseSingleton<ScenarioActionManager>.Instance.m_effectCircleManager.Stop();
                Destroy(BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect.gameObject);
                yield break;
            }

            yield return 0;
        }
        // The chosen value is written through the indexer, which adds the key if it is absent; the
        // command then waits waitTime seconds.
        BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagname] = BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionSelect.IsSelectYes() ? resultYes : resultNo;
        yield return new WaitForSeconds(waitTime);
        yield return 0;
    }

    //太陽月のアクションフラグ
    public static void SetSunMoonFlag(string commandText_)
    {
        // Spaces are removed before splitting, so ">>SetSunMoonFlag(f, 1, YES)" reads as flag f,
        // value 1 and option YES.
        commandText_ = commandText_.Replace(" ", string.Empty);

        string[] splitArray = commandText_.Split(new string[] { ">>SetSunMoonFlag(", ",", ")" }, System.StringSplitOptions.None);
        string flagname = splitArray[1];
        int flagInt = int.Parse(splitArray[2]);
        string option = splitArray[3];

        // Acts only when the flag exists and equals the given value. YES selects YesMoonNoSun and
        // NO selects YesSunNoMoon, and both widen the text grid's side space to 160; any other
        // option clears the icons and restores 25.
        if (BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag.ContainsKey(flagname))
        {
            int curFlagInt = BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagname];
            if (flagInt != curFlagInt)
            {
                return;
            }
            else
            {
                switch (option)
                {
                    case "YES":
                        BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag = ScenarioActionSunMoonFlag.EnumSouMoonFlag.YesMoonNoSun;
                        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioTextGrid.SetGridSideSpace(160);
                        break;
                    case "NO":
                        BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag = ScenarioActionSunMoonFlag.EnumSouMoonFlag.YesSunNoMoon;
                        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioTextGrid.SetGridSideSpace(160);
                        break;
                    default:
                        BaseSingleton<ScenarioManager>.Instance.m_selectIconViewFlag = ScenarioActionSunMoonFlag.EnumSouMoonFlag.None;
                        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioTextGrid.SetGridSideSpace(25);
                        break;
                }
            }
        }
    }

    public static IEnumerator PlayActionTapWait(string commandText_)
    {
        // Format ">>PlayActionTapWait(count){clip,clip}": ">>PlayActionTapWait(2){SE_a, v01}"
        // gives the count "2" and, after spaces are removed, the clips "SE_a" and "v01".
        string[] splitArray = commandText_.Split(new string[] { ">>PlayActionTapWait(", "){", "}" }, System.StringSplitOptions.None);
        string[] splitNumberTapArray = splitArray[1].Split(',');
        string[] splitVoiceListArray = splitArray[2].Split(',');


        //タップ回数
        string tapCount = splitNumberTapArray[0];

        for (int i = 0; i < splitVoiceListArray.Length; i++)
        {
            splitVoiceListArray[i] = splitVoiceListArray[i].Replace(" ", string.Empty);
        }

        List<string> splitVoiceFilenameList = new List<string>(splitVoiceListArray);

        // The tap action is stored on ScenarioActionManager and is not destroyed by this method.
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionTapWait = ScenarioActionTapWait.Create();
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionTapWait.StartUpdate(int.Parse(tapCount), splitVoiceFilenameList);


        while (!BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionTapWait.m_isActionEnd)
        {
            yield return 0;
        }
        // After the last tap, waits the action's m_endTapWait seconds.
        yield return new WaitForSeconds(BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionTapWait.m_endTapWait);
    }

    public static IEnumerator PlayActionPopup(string commandText_)
    {
        // Everything between the prefix and the first ")" is passed to the popup, which is
        // destroyed once it reports m_isClose.
        string[] splitArray = commandText_.Split(new string[] { ">>PlayActionPopup(", ")" }, System.StringSplitOptions.None);
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionPopup = ScenarioActionPopup.Create(splitArray[1]);

        while (!BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionPopup.m_isClose)
        {
            yield return 0;
        }
        Destroy(BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionPopup.gameObject);
        yield return 0;
    }

    public static IEnumerator PlayActionMiniGame(string commandText_)
    {
        // The heartbeat is stopped for the mini game and restarted at the end.
        BaseSingleton<EffectHeartbeatManager>.Instance.PlayStop();

        string[] splitArray = commandText_.Split(new string[] { ">>PlayActionMiniGame(", ",", ")" }, System.StringSplitOptions.None);
        string flagName = splitArray[1];
        int resultSuccess = int.Parse(splitArray[2]);
        int resultFailed = int.Parse(splitArray[3]);

        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionMiniGame = ScenarioActionMiniGame.Create();
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionMiniGame.StartGame();

        while (!BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionMiniGame.m_isGameEnd)
        {
            yield return 0;
        }

        // Waits the mini game's FADE_TIME before destroying it.
        yield return new WaitForSeconds(ScenarioActionMiniGame.FADE_TIME);

        Destroy(BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionMiniGame.gameObject);
        // m_isSuccessed is still readable here because Unity's Destroy takes effect only at the
        // end of the frame.
        BaseSingleton<ScenarioManager>.Instance.m_dictionaryFlag[flagName] = BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionMiniGame.m_isSuccessed ? resultSuccess : resultFailed;
        BaseSingleton<EffectHeartbeatManager>.Instance.PlayStart();
        yield return 0;
    }

    public static IEnumerator PlayActionCrackScreen()
    {
        // The crack screen effect runs until m_isViewEnd is set and is then destroyed.
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionCrackScreen = ScenarioActionCrackScreen.Create();
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionCrackScreen.StartView();
        while (!BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionCrackScreen.m_isViewEnd)
        {
            yield return 0;
        }

        Destroy(BaseSingleton<ScenarioActionManager>.Instance.m_scenarioActionCrackScreen.gameObject);
        yield return 0;
    }

    public static IEnumerator WaitFrame(string commandText_)
    {
        commandText_ = commandText_.Replace(" ", string.Empty);

        string[] splitArray = commandText_.Split(new string[] { ">>WaitFrame(", ")" }, System.StringSplitOptions.None);
        float time = 0;
        float frame = 0;
        // The argument is in seconds, not frames, because the loop sums Time.deltaTime. Rewind or
        // skip ends the wait early, and an argument that fails to parse logs an error and waits no
        // time.
        if (float.TryParse(splitArray[1], System.Globalization.CultureInfo.InvariantCulture, out time))
        {
            while (frame < time)
            {
                if (BaseSingleton<ScenarioManager>.Instance.m_isRewind || BaseSingleton<ScenarioManager>.Instance.m_isSkip)
                {
                    yield break;
                }

                frame += Time.deltaTime;
                yield return 0;
            }
        }
        else
        {
            Debug.LogError("スクリプトエラー：WaitFrame記述ミス：" + commandText_);
        }

        yield return 0;
    }


    public static void PlaySoundEffect(string commandText_)
    {
        string[] splitArray = commandText_.Split(new string[] { ">>PlaySoundEffect(", ")" }, System.StringSplitOptions.None);
        // Spaces are stripped from the name before it is played.
        BaseSingleton<ScenarioActionManager>.Instance.m_scenarioSoundEffectAudio.PlaySe(splitArray[1].Replace(" ", string.Empty));
    }

    public static void RouteExit(string commandText_)
    {
        commandText_ = commandText_.Replace(" ", string.Empty);

        string[] splitArray = commandText_.Split(new string[] { ">>RouteExit(", ",", ")" }, System.StringSplitOptions.None);
        string routeEnd = splitArray[1];
        int lovePercentage = int.Parse(splitArray[2]);

        // A love percentage of 0 or below triggers the heartbeat's Dead effect. In every case the
        // scenario is then marked ended, the footer is disabled and the ending starts with the
        // route name.
        if (lovePercentage <= 0)
        {
            BaseSingleton<EffectHeartbeatManager>.Instance.Dead();
        }

        BaseSingleton<ScenarioManager>.Instance.m_isScenarioEnd = true;
        BaseSingleton<Fotter>.Instance.SetEnable(false);
        BaseSingleton<GameEnding>.Instance.gameObject.SetActive(true);
        BaseSingleton<GameEnding>.Instance.StartUpdate(routeEnd);
    }
}
