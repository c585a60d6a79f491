// Unity エンジンの代替（スタンドイン）：時間・画面・入力・ログ・アプリケーション・保存・属性
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// 時間（1フレーム = 1/30 秒）
    /// </summary>
    public static class Time
    {
        /// <summary> 1フレームの秒数 </summary>
        public static float deltaTime { get { return World.DELTA_TIME; } }
        /// <summary> 経過秒数 </summary>
        public static float time { get { return World.m_time; } }
    }

    /// <summary>
    /// スリープ設定値
    /// </summary>
    public static class SleepTimeout
    {
        /// <summary> スリープしない </summary>
        public const int NeverSleep = -1;
        /// <summary> 端末設定に従う </summary>
        public const int SystemSetting = -2;
    }

    /// <summary>
    /// 画面（1080 x 1920、原点は左下）
    /// </summary>
    public static class Screen
    {
        /// <summary> 幅 </summary>
        public static int width { get { return 1080; } }
        /// <summary> 高さ </summary>
        public static int height { get { return 1920; } }
        /// <summary> スリープ設定 </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// タッチの状態
    /// </summary>
    public enum TouchPhase
    {
        /// <summary> 触れた </summary>
        Began,
        /// <summary> 動いた </summary>
        Moved,
        /// <summary> 止まっている </summary>
        Stationary,
        /// <summary> 離れた </summary>
        Ended,
        /// <summary> 取り消し </summary>
        Canceled,
    }

    /// <summary>
    /// タッチ
    /// </summary>
    public struct Touch
    {
        /// <summary> 位置 </summary>
        public Vector2 position { get; set; }
        /// <summary> 状態 </summary>
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// 入力（マウスは最初のタッチを写す）
    /// </summary>
    public static class Input
    {
        /// <summary> タッチ数 </summary>
        public static int touchCount { get { return World.m_touch.HasValue ? 1 : 0; } }

        /// <summary> タッチ一覧 </summary>
        public static Touch[] touches { get { return World.m_touch.HasValue ? new[] { World.m_touch.Value } : new Touch[0]; } }

        /// <summary> マウス位置 </summary>
        public static Vector3 mousePosition { get { return World.m_lastTouchPosition; } }

        /// <summary> 押しているか </summary>
        public static bool GetMouseButton(int button_)
        {
            return button_ == 0 && World.m_touch.HasValue && World.m_touch.Value.phase != TouchPhase.Ended && World.m_touch.Value.phase != TouchPhase.Canceled;
        }

        /// <summary> 押した瞬間か </summary>
        public static bool GetMouseButtonDown(int button_)
        {
            return button_ == 0 && World.m_touch.HasValue && World.m_touch.Value.phase == TouchPhase.Began;
        }

        /// <summary> 離した瞬間か </summary>
        public static bool GetMouseButtonUp(int button_)
        {
            return button_ == 0 && World.m_touch.HasValue && World.m_touch.Value.phase == TouchPhase.Ended;
        }
    }

    /// <summary>
    /// ログ
    /// </summary>
    public static class Debug
    {
        /// <summary> ログ出力 </summary>
        public static void Log(object message_)
        {
            Host.Print("log " + message_);
        }

        /// <summary> エラー出力 </summary>
        public static void LogError(object message_)
        {
            Host.Print("error " + message_);
        }
    }

    /// <summary>
    /// 通信状態
    /// </summary>
    public enum NetworkReachability
    {
        /// <summary> 未接続 </summary>
        NotReachable,
        /// <summary> LAN </summary>
        ReachableViaLocalAreaNetwork,
    }

    /// <summary>
    /// 端末の言語
    /// </summary>
    public enum SystemLanguage
    {
        /// <summary> 中国語 </summary>
        Chinese,
        /// <summary> 英語 </summary>
        English,
        /// <summary> 日本語 </summary>
        Japanese,
        /// <summary> 簡体字 </summary>
        ChineseSimplified,
        /// <summary> 繁体字 </summary>
        ChineseTraditional,
        /// <summary> その他 </summary>
        Unknown,
    }

    /// <summary>
    /// アプリケーション
    /// </summary>
    public static class Application
    {
        /// <summary> 保存フォルダ </summary>
        public static string persistentDataPath { get { return Host.PersistentDataPath; } }

        /// <summary> 通信状態 </summary>
        public static NetworkReachability internetReachability { get { return Host.InternetReachability; } }

        /// <summary> 端末の言語（現在の UI カルチャから） </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "ja":
                        return SystemLanguage.Japanese;
                    case "en":
                        return SystemLanguage.English;
                    case "zh":
                        return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary> URL を開く（出力するだけ） </summary>
        public static void OpenURL(string url_)
        {
            Host.Print("url " + url_);
        }
    }

    /// <summary>
    /// 端末保存（保存フォルダの JSON ファイル）
    /// </summary>
    public static class PlayerPrefs
    {
        //! 読み込んだ値
        private static Dictionary<string, string> s_values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_values;
            }
        }

        internal static void Reset()
        {
            s_values = null;
        }

        /// <summary> 文字列取得 </summary>
        public static string GetString(string key_, string defaultValue_)
        {
            return Values.TryGetValue(key_, out string value) ? value : defaultValue_;
        }

        /// <summary> 文字列設定 </summary>
        public static void SetString(string key_, string value_)
        {
            Values[key_] = value_;
        }

        /// <summary> ファイルへ書き込む </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    /// <summary>
    /// シリアライズする非公開フィールド
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// インスペクタの余白
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    /// <summary>
    /// インスペクタに出さない
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// 必要なコンポーネント
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary> 型1 </summary>
        public Type m_Type0;
        /// <summary> 型2 </summary>
        public Type m_Type1;
        /// <summary> 型3 </summary>
        public Type m_Type2;

        /// <summary>
        /// 生成
        /// </summary>
        public RequireComponent(Type requiredComponent_)
        {
            m_Type0 = requiredComponent_;
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// 旧名
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// 生成
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName_)
        {
        }
    }
}
