/// <summary>
/// SE名の定義
/// </summary>
public class DefineSeName
{
	/// <summary> SEID（Resources/Sounds/SE の SE_ に続くファイル名） </summary>
	public enum SeID
	{
		Decision,
		Cancel,
		Rewind,
		Skip,
		BookmarkRegistration,
		BookmarkDelete,
		SelectView,
		SelectFlagView,
		SelectYes,
		SelectNo,
		CurseError,
		TapLongAfter,
		TapLongSwip,
	}

	/// <summary>
	/// SEのファイルパス取得
	/// </summary>
	public static string GetFilePath(SeID id_)
	{
		return "Sounds/SE/SE_" + id_.ToString();
	}
}
