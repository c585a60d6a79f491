/*
 * Plays one voice file picked at random from the list the master data returns for the current
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 起動時のボイス
/// </summary>
public class TitleLaunchVoice : MonoBehaviour
{
    public MasterDataLaunchVoice m_masterData;              //! 起動ボイスのマスタデータ

    /// <summary>
    /// 今の時間帯のボイスからランダムに再生
    /// </summary>
    public void RandamPlayVoice() {
        List<string> listFilename = m_masterData.GetNowPlayLaunchVoiceList();
        if (listFilename.Count == 0) {
            return;
        }
        // Random.Range with ints excludes the upper bound, so the index runs 0 to Count - 1; an
        // empty list returns above and plays nothing.
        SoundManager.Instance.PlayVoice(listFilename[Random.Range(0, listFilename.Count)]);
    }
}
