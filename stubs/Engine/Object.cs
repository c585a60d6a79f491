// Unity エンジンの代替（スタンドイン）：Object・GameObject・Component・Behaviour・MonoBehaviour
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// すべてのオブジェクトの基底（破棄済みは null と等しい）
    /// </summary>
    public class Object
    {
        //! 破棄済みか
        internal bool m_isDestroyed;
        //! 名前
        private string m_name = string.Empty;

        /// <summary>
        /// 名前
        /// </summary>
        public virtual string name { get { return m_name; } set { m_name = value; } }

        private static bool IsNull(Object obj_)
        {
            return ReferenceEquals(obj_, null) || obj_.m_isDestroyed;
        }

        /// <summary>
        /// Unity の null 判定
        /// </summary>
        public static bool operator ==(Object a_, Object b_)
        {
            bool aNull = IsNull(a_);
            bool bNull = IsNull(b_);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a_, b_);
        }

        /// <summary>
        /// Unity の null 判定
        /// </summary>
        public static bool operator !=(Object a_, Object b_)
        {
            return !(a_ == b_);
        }

        /// <summary>
        /// 存在するか
        /// </summary>
        public static implicit operator bool(Object obj_)
        {
            return !IsNull(obj_);
        }

        /// <summary>
        /// 参照の比較
        /// </summary>
        public override bool Equals(object other_)
        {
            return other_ is Object obj ? this == obj : (other_ == null && IsNull(this));
        }

        /// <summary>
        /// ハッシュ値
        /// </summary>
        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// フレームの終わりに破棄する
        /// </summary>
        public static void Destroy(Object obj_)
        {
            World.Destroy(obj_);
        }

        /// <summary>
        /// シーン遷移で破棄しない
        /// </summary>
        public static void DontDestroyOnLoad(Object target_)
        {
            GameObject obj = target_ is Component component ? component.gameObject : target_ as GameObject;
            if (obj != null)
            {
                // The flag goes on the root of the hierarchy even when a child object or its
                // component is passed, whereas Unity keeps only root objects, or components on
                // them, across scene loads and just logs a warning for other objects.
                obj.Root.m_isDontDestroy = true;
            }
        }

        /// <summary>
        /// 複製（Resources から読んだプレハブを作り直す）
        /// </summary>
        public static T Instantiate<T>(T original_) where T : Object
        {
            return PrefabLoader.Instantiate(original_, null);
        }

        /// <summary>
        /// 親を指定して複製
        /// </summary>
        public static T Instantiate<T>(T original_, Transform parent_) where T : Object
        {
            return PrefabLoader.Instantiate(original_, parent_);
        }
    }

    /// <summary>
    /// ゲームオブジェクト（トランスフォームは常に RectTransform）
    /// </summary>
    public sealed class GameObject : Object
    {
        //! コンポーネント一覧
        internal readonly List<Component> m_listComponent = new List<Component>();
        //! 自身のアクティブ
        internal bool m_activeSelf = true;
        //! Resources のプレハブ（シーン外）か
        internal bool m_isTemplate;
        //! 破棄待ちか
        internal bool m_isPendingDestroy;
        //! シーン遷移で破棄しないか
        internal bool m_isDontDestroy;
        //! 組み立て中か（Awake しない）
        internal bool m_isBuilding;
        //! 作り直し元のプレハブ情報
        internal PrefabLoader.Template m_template;
        //! トランスフォーム
        private readonly RectTransform m_transform;

        /// <summary>
        /// 名前を指定して生成（シーンのルートになる）
        /// </summary>
        public GameObject(string name_) : this(name_, true)
        {
        }

        internal GameObject(string name_, bool isSceneRoot_)
        {
            name = name_;
            // Every GameObject gets a RectTransform here, including ones made with new
            // GameObject(name). Unity gives such objects a plain Transform, and only UI objects
            // carry a RectTransform.
            m_transform = new RectTransform();
            m_transform.gameObject = this;
            m_listComponent.Add(m_transform);
            if (isSceneRoot_)
            {
                World.AddRoot(this);
            }
        }

        /// <summary>
        /// トランスフォーム
        /// </summary>
        public Transform transform { get { return m_transform; } }

        /// <summary>
        /// 自身のアクティブ
        /// </summary>
        public bool activeSelf { get { return m_activeSelf; } }

        /// <summary>
        /// 階層上のアクティブ
        /// </summary>
        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_isTemplate || m_isBuilding)
                {
                    return false;
                }
                Transform parent = m_transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = m_transform;
                while (!ReferenceEquals(t.parent, null))
                {
                    t = t.parent;
                }
                return t.gameObject;
            }
        }

        /// <summary>
        /// アクティブの切り替え
        /// </summary>
        public void SetActive(bool value_)
        {
            bool before = activeInHierarchy;
            m_activeSelf = value_;
            bool after = activeInHierarchy;
            if (!before && after)
            {
                World.Activate(this);
            }
            else if (before && !after)
            {
                World.Deactivate(this);
            }
        }

        /// <summary>
        /// コンポーネント追加
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// コンポーネント追加（RequireComponent に従う）
        /// </summary>
        public Component AddComponent(Type type_)
        {
            Component component = AddComponentInternal(type_);
            if (activeInHierarchy)
            {
                World.Awake(component);
            }
            return component;
        }

        internal Component AddComponentInternal(Type type_)
        {
            foreach (RequireComponent require in type_.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type need in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (need != null && GetComponent(need) == null)
                    {
                        AddComponent(need);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(type_))
            {
                return m_transform;
            }
            Component component = (Component)Activator.CreateInstance(type_, true);
            component.gameObject = this;
            m_listComponent.Add(component);
            return component;
        }

        /// <summary>
        /// コンポーネント取得
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component component in m_listComponent)
            {
                if (component is T result && !component.m_isDestroyed)
                {
                    return result;
                }
            }
            return default(T);
        }

        /// <summary>
        /// コンポーネント取得
        /// </summary>
        public Component GetComponent(Type type_)
        {
            foreach (Component component in m_listComponent)
            {
                if (type_.IsInstanceOfType(component) && !component.m_isDestroyed)
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>
        /// 名前でアクティブなオブジェクトを検索
        /// </summary>
        public static GameObject Find(string name_)
        {
            foreach (GameObject obj in World.AllObjects())
            {
                // The whole name is compared as one string. Unity's GameObject.Find treats a name
                // containing '/' as a path through the hierarchy, but this loop never matches such
                // a name.
                if (obj.name == name_ && obj.activeInHierarchy)
                {
                    return obj;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// コンポーネント
    /// </summary>
    public class Component : Object
    {
        /// <summary>
        /// 付いているゲームオブジェクト
        /// </summary>
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// トランスフォーム
        /// </summary>
        public Transform transform { get { return gameObject.transform; } }

        /// <summary>
        /// 名前（ゲームオブジェクトの名前）
        /// </summary>
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        /// <summary>
        /// コンポーネント取得
        /// </summary>
        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// 有効無効を持つコンポーネント
    /// </summary>
    public class Behaviour : Component
    {
        /// <summary>
        /// 有効か
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// スクリプトの基底
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        //! Awake 済みか
        internal bool m_isAwaked;
        //! Start 済みか
        internal bool m_isStarted;

        /// <summary>
        /// コルーチン開始（最初の yield まで即実行）
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine_)
        {
            return World.StartCoroutine(this, routine_);
        }

        /// <summary>
        /// コルーチン停止
        /// </summary>
        public void StopCoroutine(IEnumerator routine_)
        {
            World.StopCoroutine(this, routine_);
        }

    }

    /// <summary>
    /// データアセットの基底
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// 実行中のコルーチン
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal Coroutine m_waitChild;
        internal Coroutine m_parent;
        internal float m_resumeTime;
        internal int m_resumeFrame;
        internal bool m_isDone;
    }

    /// <summary>
    /// 指定秒待つ
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal float m_seconds;

        /// <summary>
        /// 生成
        /// </summary>
        public WaitForSeconds(float seconds_)
        {
            m_seconds = seconds_;
        }
    }
}
