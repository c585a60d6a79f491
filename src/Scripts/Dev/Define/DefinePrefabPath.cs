/// <summary>
/// プレハブのパス定義
/// </summary>
public class DefinePrefabPath
{
	/// <summary> プレハブID（Resources/Prefabs のファイル名） </summary>
	public enum PrefabID
	{
		/// <summary>
		/// Each name must match a prefab file in Resources/Prefabs.
		/// </summary>
		FadeManager,
		TapEffectManager,
		Fotter,
		StoreManager,
		SoundManager,
		TapGuard,
		ScenarioText,
		ScenarioSoundEffectAudio,
		ScenarioGroan,
		ScenarioUnlock,
		EffectHeartbeatManager,
		EffectCircleManager,
		GameEnding,
		ScenarioSelect,
		ScenarioTapWait,
		ScenarioPopup,
		ScenarioMiniGame,
		ScenarioCrackScreen,
		MenuPlaylistItem,
		SocialScreen,
		PopupCanvas,
		StorePurchaseButton,
	}

	/// <summary>
	/// プレハブのパス取得
	/// </summary>
	public static string GetPath(PrefabID id_)
	{
		// Paths are built from the enum name, so PopupCanvas gives Prefabs/PopupCanvas; renaming a
		// member changes the path it loads.
		return "Prefabs/" + id_.ToString();
	}
}
