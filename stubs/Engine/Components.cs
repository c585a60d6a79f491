// Unity エンジンの代替（スタンドイン）：音・カメラ・描画・アニメーション・シーン
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// 音の再生（再生中はクリップの長さの間、ループなら止めるまで）
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        //! 再生開始時間
        private float m_playTime;
        //! 再生したか
        private bool m_isPlay;

        /// <summary> クリップ </summary>
        public AudioClip clip { get; set; }
        /// <summary> 音量 </summary>
        public float volume { get; set; } = 1f;
        /// <summary> ループ </summary>
        public bool loop { get; set; }

        /// <summary> 再生中か </summary>
        public bool isPlaying
        {
            get { return m_isPlay && clip != null && (loop || World.m_time < m_playTime + clip.length); }
        }

        /// <summary> 再生 </summary>
        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            m_isPlay = true;
            m_playTime = World.m_time;
            Host.Print("♪ " + clip.m_path + " " + volume.ToString("0.##", CultureInfo.InvariantCulture));
        }

        /// <summary> 停止 </summary>
        public void Stop()
        {
            m_isPlay = false;
        }
    }

    /// <summary>
    /// カメラ（座標変換はそのまま）
    /// </summary>
    public sealed class Camera : Behaviour
    {
        /// <summary> メインカメラ（最初の有効なカメラ） </summary>
        public static Camera main
        {
            get
            {
                // Any enabled, active camera counts, the first one found, while Unity's
                // Camera.main also requires the MainCamera tag.
                foreach (GameObject obj in World.AllObjects())
                {
                    Camera camera = obj.GetComponent<Camera>();
                    if (camera != null && camera.enabled && obj.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary> スクリーンからワールドへ </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position_)
        {
            // The point comes back unchanged, unlike Unity, which converts through the camera's
            // projection; WorldToScreenPoint below does the same.
            return position_;
        }

        /// <summary> ワールドからスクリーンへ </summary>
        public Vector3 WorldToScreenPoint(Vector3 position_)
        {
            return position_;
        }
    }

    /// <summary>
    /// 描画
    /// </summary>
    public class Renderer : Component
    {
        /// <summary> マテリアル </summary>
        public Material material { get; set; }
    }

    /// <summary>
    /// アニメーションの繰り返し方
    /// </summary>
    public enum WrapMode
    {
        /// <summary> 一回 </summary>
        Once = 1,
        /// <summary> ループ </summary>
        Loop = 2,
    }

    /// <summary>
    /// アニメーションクリップ（float フィールドを動かすカーブ）
    /// </summary>
    public sealed class AnimationClip : Object
    {
        internal sealed class Curve
        {
            public string m_path;
            public string m_type;
            public string m_propertyName;
            public AnimationCurve m_curve;
        }

        internal WrapMode m_wrapMode = WrapMode.Once;
        internal readonly List<Curve> m_listCurve = new List<Curve>();

        /// <summary> 長さ </summary>
        public float length
        {
            get
            {
                float length = 0f;
                foreach (Curve curve in m_listCurve)
                {
                    length = Math.Max(length, curve.m_curve.Length);
                }
                return length;
            }
        }

        internal static AnimationClip Parse(JObject json_)
        {
            AnimationClip clip = new AnimationClip();
            if (json_["wrapMode"] != null)
            {
                clip.m_wrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), (string)json_["wrapMode"]);
            }
            foreach (JObject item in json_["curves"] ?? new JArray())
            {
                Curve curve = new Curve();
                curve.m_path = (string)item["path"] ?? string.Empty;
                curve.m_type = (string)item["type"];
                curve.m_propertyName = (string)item["propertyName"];
                curve.m_curve = item["curve"].ToObject<AnimationCurve>(Newtonsoft.Json.JsonSerializer.Create(JsonUtility.s_settings));
                clip.m_listCurve.Add(curve);
            }
            return clip;
        }
    }

    /// <summary>
    /// 再生中のクリップの状態
    /// </summary>
    public sealed class AnimationState
    {
        internal AnimationClip m_clip;
        internal float m_time;
        internal bool m_isPlaying;

        /// <summary> 再生速度 </summary>
        public float speed { get; set; } = 1f;

        /// <summary> 正規化した再生位置 </summary>
        public float normalizedTime
        {
            get { return m_clip.length > 0f ? m_time / m_clip.length : 0f; }
            set { m_time = value * m_clip.length; }
        }
    }

    /// <summary>
    /// アニメーション（毎フレーム、カーブの値をフィールドに書き込む）
    /// </summary>
    public sealed class Animation : Behaviour
    {
        //! 状態
        private AnimationState m_state;

        /// <summary> 既定のクリップ </summary>
        public AnimationClip clip { get; set; }

        /// <summary> クリップ名で状態を取得 </summary>
        public AnimationState this[string name_]
        {
            // Only the default clip is known, so any other name gives null, while Unity's indexer
            // also finds clips added with AddClip.
            get { return clip != null && clip.name == name_ ? State : null; }
        }

        private AnimationState State
        {
            get
            {
                if (m_state == null)
                {
                    m_state = new AnimationState { m_clip = clip };
                }
                return m_state;
            }
        }

        /// <summary> 既定のクリップを再生 </summary>
        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            State.m_isPlaying = true;
            World.m_listAnimation.Remove(this);
            World.m_listAnimation.Add(this);
            return true;
        }

        /// <summary> 停止 </summary>
        public void Stop()
        {
            State.m_isPlaying = false;
            State.m_time = 0f;
        }

        //! 1フレーム進める
        internal void Step()
        {
            AnimationState state = State;
            if (!state.m_isPlaying || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            state.m_time += Time.deltaTime * state.speed;
            float length = clip.length;
            float time = state.m_time;
            switch (clip.m_wrapMode)
            {
                case WrapMode.Loop:
                    time = length > 0f ? time % length : 0f;
                    break;
                default:
                    time = Math.Min(time, length);
                    break;
            }
            foreach (AnimationClip.Curve curve in clip.m_listCurve)
            {
                Transform target = curve.m_path.Length == 0 ? transform : World.FindChild(transform, curve.m_path);
                Component component = null;
                foreach (Component item in target == null ? new List<Component>() : target.gameObject.m_listComponent)
                {
                    if (item.GetType().Name == curve.m_type)
                    {
                        component = item;
                    }
                }
                FieldInfo field = component?.GetType().GetField(curve.m_propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                field?.SetValue(component, curve.m_curve.Evaluate(time));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// シーン
    /// </summary>
    public struct Scene
    {
        /// <summary> 名前 </summary>
        public string name { get; internal set; }
    }

    /// <summary>
    /// シーン管理（読み込みはフレームの終わりに、ホストのローダーで）
    /// </summary>
    public static class SceneManager
    {
        /// <summary> 現在のシーン </summary>
        public static Scene GetActiveScene()
        {
            // Only the name is filled in; Unity's Scene also offers members such as buildIndex and
            // path, which this stub lacks.
            return new Scene { name = World.m_sceneName };
        }

        /// <summary> シーン読み込みの予約 </summary>
        public static void LoadScene(string sceneName_)
        {
            World.m_pendingScene = sceneName_;
        }
    }
}
