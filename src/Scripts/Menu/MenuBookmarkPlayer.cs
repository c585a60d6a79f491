/*
 * Plays bookmark voices through the SoundManager, either a single one on demand or every
 * registered row in playlist order, each as a coroutine. While a voice plays, it publishes the
 * playing index and a leftward-moving text offset, which cells read every frame to scroll the
 * line. Play and StartPlaylist both stop both modes first, so at most one of these coroutines
 * runs. The stop methods reset the published values to -1 and 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuBookmarkPlayer : MonoBehaviour
{
    /// <summary>
    /// -1 when nothing is playing.
    /// </summary>
    public int m_nowPlayIndex { get; private set; }     // 再生中で id
    public float m_textPositionX { get; private set; }  // 文字の位置 x

    private IEnumerator m_voiceCoroutine;
    /// <summary>
    /// Cleared by Stop so a running loop exits at its next check.
    /// </summary>
    private bool        m_isVoicePlayNow;   // 再生開始リクエスト
    private IEnumerator m_playlistCoroutine;
    private bool        m_isPlaylistPlayNow;   // 再生開始リクエスト

    private void Awake()
    {
        m_textPositionX = 0.0f;
        m_nowPlayIndex = -1;
        m_isVoicePlayNow = false;
        m_isPlaylistPlayNow = false;
    }

    /// <summary>
    /// 再生処理
    /// </summary>
    /// <param name="index_">ブックマークID</param>
    public void Play(int index_)
    {
        Stop();
        StopPlaylist();

        m_isVoicePlayNow = true;
        m_nowPlayIndex = index_;
        m_voiceCoroutine = UpdateVoicePlay();
        StartCoroutine(m_voiceCoroutine);
    }

    /// <summary>
    /// 再生更新
    /// </summary>
    private IEnumerator UpdateVoicePlay()
    {
        // 再生開始
        BaseSingleton<SoundManager>.Instance.StopVoice();
        // Voice files are looked up by index plus one; index 4 asks for the name of file 5.
        BaseSingleton<SoundManager>.Instance.PlayVoice(MenuBookmarkTextLoad.GetVoiceFilename(m_nowPlayIndex + 1));

        while (BaseSingleton<SoundManager>.Instance.IsNowVoicePlaying())
        {
            // テキスト移動
            m_textPositionX -= MenuPlaylist.TEXT_ANIAMTION_SPEED * Time.deltaTime;

            if (!m_isVoicePlayNow)
            {
                break;
            }
            yield return 0;
        }

        // 再生廃止
        m_textPositionX = 0.0f;
        m_nowPlayIndex = -1;

        yield return 0;
    }

    /// <summary>
    /// 再生処理停止
    /// </summary>
    public void Stop()
    {
        m_isVoicePlayNow = false;
        // StopCoroutine needs the same IEnumerator that was started, which is why the reference is
        // stored.
        if (m_voiceCoroutine != null)
        {
            StopCoroutine(m_voiceCoroutine);
            m_voiceCoroutine = null;
        }

        BaseSingleton<SoundManager>.Instance.StopVoice();
        m_textPositionX = 0.0f;
        m_nowPlayIndex = -1;
    }

    /// <summary>
    /// プレイリスト再生処理
    /// </summary>
    public void StartPlaylist()
    {
        Stop();
        StopPlaylist();

        m_isPlaylistPlayNow = true;
        m_playlistCoroutine = UpdatePlaylist();
        StartCoroutine(m_playlistCoroutine);
    }

    /// <summary>
    /// プレイリスト更新
    /// </summary>
    private IEnumerator UpdatePlaylist()
    {
        // プレイリスト登録順でソート
        List<MenuBookmarkData> listData = new List<MenuBookmarkData>();
        // The list is captured once at the start, so rows registered or removed during playback do
        // not change this run.
        foreach (MenuBookmarkData data in BaseSingleton<MenuManager>.Instance.m_bookmarkManager.m_dicData.Values)
        {
            if (data.m_registerNo >= 0) { listData.Add(data); }
        }
        // Sorted by ascending play number; for example, 2, 0, 1 play as 0, 1, 2.
        listData.Sort((a, b) =>
        {
            return a.m_registerNo - b.m_registerNo;
        });

        foreach (MenuBookmarkData data in listData)
        {
            // 再生開始
            m_nowPlayIndex = data.m_index;
            BaseSingleton<SoundManager>.Instance.StopVoice();
            BaseSingleton<SoundManager>.Instance.PlayVoice(MenuBookmarkTextLoad.GetVoiceFilename(m_nowPlayIndex + 1));

            while (BaseSingleton<SoundManager>.Instance.IsNowVoicePlaying())
            {
                // テキスト移動
                m_textPositionX -= MenuPlaylist.TEXT_ANIAMTION_SPEED * Time.deltaTime;

                if (!m_isPlaylistPlayNow)
                {
                    break;
                }
                yield return 0;
            }
        
            // 再生廃止
            m_nowPlayIndex = -1;
            m_textPositionX = 0.0f;
        }
    }

    /// <summary>
    /// プレイリスト再生処理停止
    /// </summary>
    public void StopPlaylist()
    {
        m_isPlaylistPlayNow = false;
        if (m_playlistCoroutine != null)
        {
            StopCoroutine(m_playlistCoroutine);
            m_playlistCoroutine = null;
        }

        BaseSingleton<SoundManager>.Instance.StopVoice();
        m_textPositionX = 0.0f;
        m_nowPlayIndex = -1;
    }
}
