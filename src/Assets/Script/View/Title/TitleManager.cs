/*
 * Scene singleton that exposes the title master data and the launch voice player.
 */
using UnityEngine;

public class TitleManager : BaseSingleton<TitleManager>
{
    public MasterDataTitle m_masterData;            //! タイトルシーンのマスタデータ
    public TitleLaunchVoice m_titleLaunchVoice;     //! 起動時のボイス
}
