using MoreMountains.NiceVibrations;

/// <summary>
/// 振動ユーティリティクラス
/// </summary>
public class UtilityVibrate
{
	/// <summary>
	/// 振動（オプションで有効な時だけ）
	/// </summary>
	public static void Vibrate(HapticTypes type_)
	{
		if (LocalSaveData.m_data.m_isVibrationEnable)
		{
			MMVibrationManager.Haptic(type_);
		}
	}
}
