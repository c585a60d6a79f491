/*
 * A notice popup that shows text and, when OK is tapped, destroys itself and calls the close
 * callback given to Open.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// お知らせのポップアップ
/// </summary>
public class PopupCanvas : BaseSingleton<PopupCanvas>
{
	public Text m_text;

	private UnityAction m_onClose;

	/// <summary>
	/// 表示
	/// </summary>
	/// <param name="onClose_">閉じた時</param>
	public void Open(string text_, UnityAction onClose_)
	{
		m_text.text = text_;
		m_onClose = onClose_;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// OKボタン
	/// </summary>
	public void OnTapOK()
	{
		BaseSingleton<SoundManager>.Instance.PlaySe(DefineSeName.SeID.Decision, true);
		// Destroy takes effect at the end of the frame, so m_onClose is still read and called
		// below. Once the object is gone, BaseSingleton's Instance compares equal to null and a
		// new popup can be created.
		Destroy(gameObject);
		if (m_onClose != null)
		{
			m_onClose();
		}
	}
}
