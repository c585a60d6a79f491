/*
 * Holds inspector-tuned maximum font sizes for the help, license and credit auto-scroll views,
 * each exposed through a read-only property.
 */
using UnityEngine;

public class MasterDataMenu : ScriptableObject
{
    //ヘルプの自動送りの最大フォントサイズ
    [SerializeField]
    private int m_fontSizeHelp = 60;
    /// <summary>
    /// Each property only reads its serialized field.
    /// </summary>
    public int FONT_SIZE_HELP { get { return m_fontSizeHelp; } }

    //ライセンスの自動送りの最大フォントサイズ
    [SerializeField]
    private int m_fontSizeLicence = 60;
    public int FONT_SIZE_LICENCE { get { return m_fontSizeLicence; } }

    //クレジットの自動送りの最大フォントサイズ
    [SerializeField]
    private int m_fontSizeCredit = 60;
    public int FONT_SIZE_CREDIT { get { return m_fontSizeCredit; } }
}
