/*
 * Holds the per-row view state of one bookmark or system voice: its index, display text, date,
 * playlist number, and the delete-slide values the manager animates each frame.
 */
using System;

public class MenuBookmarkData
{
    public int m_index;
    public string m_serif;
    public DateTime m_getDate;
    public float m_positionX;
    public float m_moveAlpha;
    public int m_registerNo = -1;   // 登録No

    public bool m_isSystemVoice { get; private set; }

    public MenuBookmarkData(int index_, int registerNo_, DateTime getDate_, bool isSystemVoice_)
    {
        m_index = index_;
        // Indices below 2000 look up text one higher: 5 reads text 6, while 2000 reads 2000.
        m_serif = MenuBookmarkTextLoad.GetText(index_ < 2000 ? index_ + 1 : index_);
        m_registerNo = registerNo_;
        m_getDate = getDate_;
        m_positionX = 0.0f;
        m_moveAlpha = 0.0f;
        m_isSystemVoice = isSystemVoice_;
    }
}
