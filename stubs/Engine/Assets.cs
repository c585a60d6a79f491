// Unity エンジンの代替（スタンドイン）：アセット・Resources・JsonUtility
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// テキストアセット
    /// </summary>
    public class TextAsset : Object
    {
        /// <summary> 内容 </summary>
        public string text { get; internal set; } = string.Empty;
    }

    /// <summary>
    /// 音声クリップ（長さは WAV ヘッダから）
    /// </summary>
    public sealed class AudioClip : Object
    {
        /// <summary> 秒数 </summary>
        public float length { get; internal set; }

        //! Resources のパス
        internal string m_path;
    }

    /// <summary>
    /// テクスチャの基底
    /// </summary>
    public class Texture : Object
    {
    }

    /// <summary>
    /// 2D テクスチャ
    /// </summary>
    public sealed class Texture2D : Texture
    {
    }

    /// <summary>
    /// スプライト
    /// </summary>
    public sealed class Sprite : Object
    {
    }

    /// <summary>
    /// シェーダー
    /// </summary>
    public sealed class Shader : Object
    {
    }

    /// <summary>
    /// マテリアル
    /// </summary>
    public sealed class Material : Object
    {
        //! パラメータ
        private readonly Dictionary<string, float> m_dicFloat = new Dictionary<string, float>();

        /// <summary>
        /// 生成
        /// </summary>
        public Material(Shader shader_)
        {
        }

        /// <summary> 実数パラメータ設定 </summary>
        public void SetFloat(string name_, float value_)
        {
            // The shader passed to the constructor is dropped and these values are only stored, so
            // nothing is drawn with them, unlike a Unity Material.
            m_dicFloat[name_] = value_;
        }
    }

    /// <summary>
    /// Resources フォルダの読み込み（出力先の Resources/ から）
    /// </summary>
    public static class Resources
    {
        //! 読み込み済みアセット
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        internal static void Reset()
        {
            s_cache.Clear();
        }

        /// <summary> 読み込み </summary>
        public static Object Load(string path_)
        {
            return Load(path_, typeof(Object));
        }

        /// <summary> 型を指定して読み込み </summary>
        public static T Load<T>(string path_) where T : Object
        {
            return Load(path_, typeof(T)) as T;
        }

        /// <summary> 型を指定して読み込み（無ければ null） </summary>
        public static Object Load(string path_, Type type_)
        {
            string file = Path.Combine(Root, path_);
            string kind = Kind(file, type_);
            if (kind == null)
            {
                return null;
            }
            string key = path_ + "|" + kind;
            if (!s_cache.TryGetValue(key, out Object asset))
            {
                asset = Create(path_, file, kind, type_);
                asset.name = Path.GetFileName(path_);
                s_cache[key] = asset;
            }
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(type_))
            {
                return prefab.GetComponent(type_);
            }
            return type_.IsInstanceOfType(asset) ? asset : null;
        }

        //! ファイルと型から種類を決める
        private static string Kind(string file_, Type type_)
        {
            // A .json file is never handed back as a TextAsset here: a TextAsset request with only
            // a .json file falls to the prefab case and ends as null, while Unity loads .json and
            // .bytes files as TextAsset.
            if (File.Exists(file_ + ".txt") && (type_ == typeof(Object) || type_ == typeof(TextAsset)))
            {
                return "txt";
            }
            if (File.Exists(file_ + ".json"))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type_))
                {
                    return "so:" + type_.FullName;
                }
                return type_ == typeof(AnimationClip) ? "clip" : "prefab";
            }
            // Only .wav audio is found, so a clip kept as .ogg or .mp3 loads as null, unlike
            // Unity, which imports those formats as well.
            if (File.Exists(file_ + ".wav"))
            {
                return "wav";
            }
            if (File.Exists(file_ + ".png"))
            {
                return typeof(Texture).IsAssignableFrom(type_) ? "texture" : "sprite";
            }
            return File.Exists(file_ + ".shader") ? "shader" : null;
        }

        private static Object Create(string path_, string file_, string kind_, Type type_)
        {
            switch (kind_)
            {
                case "txt":
                    return new TextAsset { text = File.ReadAllText(file_ + ".txt") };
                case "clip":
                    return AnimationClip.Parse(JObject.Parse(File.ReadAllText(file_ + ".json")));
                case "prefab":
                    return PrefabLoader.LoadTemplate(path_, JObject.Parse(File.ReadAllText(file_ + ".json")));
                case "wav":
                    return new AudioClip { length = WavLength(File.ReadAllBytes(file_ + ".wav")), m_path = path_ };
                case "texture":
                    // The texture carries no pixels or size, unlike a Unity Texture2D.
                    return new Texture2D();
                case "sprite":
                    return new Sprite();
                case "shader":
                    return new Shader();
                default:
                    ScriptableObject data = (ScriptableObject)Activator.CreateInstance(type_, true);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(file_ + ".json"), data);
                    return data;
            }
        }

        //! WAV の data チャンクの長さ / 1秒のバイト数
        private static float WavLength(byte[] data_)
        {
            int byteRate = 0;
            for (int pos = 12; pos + 8 <= data_.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(data_, pos, 4);
                int size = BitConverter.ToInt32(data_, pos + 4);
                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(data_, pos + 16);
                }
                else if (id == "data")
                {
                    return byteRate > 0 ? (float)size / byteRate : 0f;
                }
                pos += 8 + size + (size & 1);
            }
            return 0f;
        }
    }

    /// <summary>
    /// JSON 変換（公開フィールドと SerializeField のみ、プロパティは対象外）
    /// </summary>
    public static class JsonUtility
    {
        internal static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        /// <summary> JSON 文字列へ </summary>
        public static string ToJson(object obj_)
        {
            return JsonConvert.SerializeObject(obj_, s_settings);
        }

        /// <summary> JSON 文字列から生成 </summary>
        public static T FromJson<T>(string json_)
        {
            // T is not checked here, while Unity's FromJson rejects types derived from
            // UnityEngine.Object.
            return JsonConvert.DeserializeObject<T>(json_, s_settings);
        }

        /// <summary> JSON 文字列で上書き </summary>
        public static void FromJsonOverwrite(string json_, object objectToOverwrite_)
        {
            JsonConvert.PopulateObject(json_, objectToOverwrite_, s_settings);
        }

        internal static bool IsSerialized(FieldInfo field_)
        {
            if (field_.IsStatic || field_.IsInitOnly || field_.IsLiteral || field_.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            return field_.IsPublic || field_.IsDefined(typeof(SerializeField), false);
        }

        internal static List<FieldInfo> SerializedFields(Type type_)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type_; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        list.Add(field);
                    }
                }
            }
            return list;
        }

        //! フィールドだけを対象にする
        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType_)
            {
                List<MemberInfo> list = new List<MemberInfo>();
                foreach (FieldInfo field in SerializedFields(objectType_))
                {
                    if (!typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        list.Add(field);
                    }
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member_, MemberSerialization memberSerialization_)
            {
                JsonProperty property = base.CreateProperty(member_, memberSerialization_);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }
    }
}
