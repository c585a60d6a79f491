// Unity エンジンの代替（スタンドイン）：シーンの中身、ライフサイクル、コルーチン、フレームの進行
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>
    /// エンジンの世界（静的に一つ）
    /// </summary>
    internal static class World
    {
        //! 1フレームの秒数
        internal const float DELTA_TIME = 1f / 30f;

        internal static float m_time;
        internal static int m_frame;
        internal static string m_sceneName = string.Empty;
        internal static string m_pendingScene;
        internal static Touch? m_touch;
        internal static Vector3 m_lastTouchPosition;
        internal static readonly List<Animation> m_listAnimation = new List<Animation>();

        //! シーンのルート
        private static readonly List<GameObject> s_listRoot = new List<GameObject>();
        //! 実行中のコルーチン
        private static readonly List<Coroutine> s_listCoroutine = new List<Coroutine>();
        //! 破棄待ち
        private static readonly List<UnityEngine.Object> s_listPendingDestroy = new List<UnityEngine.Object>();
        //! ライフサイクル関数のキャッシュ
        private static readonly Dictionary<string, MethodInfo> s_dicMethod = new Dictionary<string, MethodInfo>();

        internal static void Reset()
        {
            foreach (GameObject root in new List<GameObject>(s_listRoot))
            {
                DestroyNow(root);
            }
            s_listRoot.Clear();
            s_listCoroutine.Clear();
            s_listPendingDestroy.Clear();
            m_listAnimation.Clear();
            m_time = 0f;
            m_frame = 0;
            m_sceneName = string.Empty;
            m_pendingScene = null;
            m_touch = null;
            m_lastTouchPosition = Vector3.zero;
        }

        #region 階層

        internal static void AddRoot(GameObject obj_)
        {
            if (!s_listRoot.Contains(obj_))
            {
                s_listRoot.Add(obj_);
            }
        }

        internal static void RemoveRoot(GameObject obj_)
        {
            s_listRoot.Remove(obj_);
        }

        internal static void SetRootIndex(GameObject obj_, int index_)
        {
            if (s_listRoot.Remove(obj_))
            {
                s_listRoot.Insert(Mathf.Clamp(index_, 0, s_listRoot.Count), obj_);
            }
        }

        /// <summary>
        /// 階層順のすべてのオブジェクト（破棄待ちは除く）
        /// </summary>
        internal static List<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in new List<GameObject>(s_listRoot))
            {
                Collect(root.transform, list, false);
            }
            return list;
        }

        private static void Collect(Transform transform_, List<GameObject> list_, bool isActiveOnly_)
        {
            GameObject obj = transform_.gameObject;
            if (obj.m_isPendingDestroy || obj.m_isDestroyed || (isActiveOnly_ && !obj.activeInHierarchy))
            {
                return;
            }
            list_.Add(obj);
            foreach (Transform child in transform_.m_listChild.ToArray())
            {
                Collect(child, list_, isActiveOnly_);
            }
        }

        internal static Transform FindChild(Transform transform_, string path_)
        {
            Transform current = transform_;
            foreach (string name in path_.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_listChild)
                {
                    if (child.gameObject.name == name && next == null)
                    {
                        next = child;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        #endregion

        #region ライフサイクル

        private static MethodInfo FindMethod(Type type_, string name_)
        {
            string key = type_.FullName + "." + name_;
            if (!s_dicMethod.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type_; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name_, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_dicMethod[key] = method;
            }
            return method;
        }

        internal static void Invoke(MonoBehaviour behaviour_, string name_)
        {
            MethodInfo method = FindMethod(behaviour_.GetType(), name_);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour_, null);
            }
            catch (TargetInvocationException e)
            {
                Host.PrintException(e.InnerException);
            }
        }

        internal static void Awake(Component component_)
        {
            if (component_ is MonoBehaviour behaviour && !behaviour.m_isAwaked)
            {
                behaviour.m_isAwaked = true;
                Invoke(behaviour, "Awake");
            }
        }

        /// <summary>
        /// アクティブになった階層の Awake（親から）
        /// </summary>
        internal static void Activate(GameObject obj_)
        {
            if (!obj_.activeInHierarchy)
            {
                return;
            }
            // Only Awake is invoked on activation in this stub. Unity also calls OnEnable on each
            // enabled behaviour after its Awake, and OnDisable when the object is deactivated.
            foreach (Component component in obj_.m_listComponent.ToArray())
            {
                Awake(component);
            }
            foreach (Transform child in obj_.transform.m_listChild.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        /// <summary>
        /// 非アクティブになった階層のコルーチンを止める
        /// </summary>
        internal static void Deactivate(GameObject obj_)
        {
            foreach (Coroutine coroutine in s_listCoroutine.ToArray())
            {
                if (!coroutine.m_owner.gameObject.activeInHierarchy)
                {
                    Stop(coroutine);
                }
            }
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<GameObject> listObject = new List<GameObject>();
            foreach (GameObject root in new List<GameObject>(s_listRoot))
            {
                Collect(root.transform, listObject, true);
            }
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject obj in listObject)
            {
                foreach (Component component in obj.m_listComponent)
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        list.Add(behaviour);
                    }
                }
            }
            return list;
        }

        private static bool IsRunnable(MonoBehaviour behaviour_)
        {
            return !behaviour_.m_isDestroyed && behaviour_.enabled && !behaviour_.gameObject.m_isPendingDestroy && behaviour_.gameObject.activeInHierarchy;
        }

        #endregion

        #region 破棄

        internal static void Destroy(UnityEngine.Object obj_)
        {
            if (ReferenceEquals(obj_, null) || obj_.m_isDestroyed)
            {
                return;
            }
            if (obj_ is GameObject obj)
            {
                MarkPending(obj.transform);
            }
            s_listPendingDestroy.Add(obj_);
        }

        private static void MarkPending(Transform transform_)
        {
            transform_.gameObject.m_isPendingDestroy = true;
            foreach (Transform child in transform_.m_listChild)
            {
                MarkPending(child);
            }
        }

        private static void DestroyNow(UnityEngine.Object obj_)
        {
            if (obj_.m_isDestroyed)
            {
                return;
            }
            if (obj_ is Component component)
            {
                if (component is Transform)
                {
                    DestroyNow(component.gameObject);
                    return;
                }
                component.m_isDestroyed = true;
                component.gameObject.m_listComponent.Remove(component);
            }
            else if (obj_ is GameObject obj)
            {
                Transform parent = obj.transform.parent;
                if (!ReferenceEquals(parent, null))
                {
                    parent.m_listChild.Remove(obj.transform);
                }
                s_listRoot.Remove(obj);
                MarkDestroyed(obj.transform);
            }
            // No OnDestroy is invoked for the destroyed object or its components, and no OnDisable
            // either. Unity calls both on behaviours that had been awakened.
            obj_.m_isDestroyed = true;
            foreach (Coroutine coroutine in s_listCoroutine.ToArray())
            {
                if (coroutine.m_owner.m_isDestroyed)
                {
                    Stop(coroutine);
                }
            }
        }

        private static void MarkDestroyed(Transform transform_)
        {
            transform_.gameObject.m_isDestroyed = true;
            foreach (Component component in transform_.gameObject.m_listComponent)
            {
                component.m_isDestroyed = true;
            }
            foreach (Transform child in transform_.m_listChild)
            {
                MarkDestroyed(child);
            }
        }

        #endregion

        #region コルーチン

        internal static Coroutine StartCoroutine(MonoBehaviour owner_, IEnumerator routine_)
        {
            if (!owner_.gameObject.activeInHierarchy)
            {
                Host.Print("error Coroutine couldn't be started because the game object '" + owner_.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine { m_owner = owner_, m_routine = routine_ };
            s_listCoroutine.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner_, IEnumerator routine_)
        {
            foreach (Coroutine coroutine in s_listCoroutine.ToArray())
            {
                if (coroutine.m_owner == owner_ && coroutine.m_routine == routine_)
                {
                    Stop(coroutine);
                }
            }
        }

        private static void Stop(Coroutine coroutine_)
        {
            coroutine_.m_isDone = true;
            s_listCoroutine.Remove(coroutine_);
        }

        //! 次の yield まで進める
        private static void Step(Coroutine coroutine_)
        {
            while (true)
            {
                bool hasNext;
                try
                {
                    hasNext = coroutine_.m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Host.PrintException(e);
                    hasNext = false;
                }
                if (coroutine_.m_isDone)
                {
                    return;
                }
                if (!hasNext)
                {
                    Stop(coroutine_);
                    Coroutine parent = coroutine_.m_parent;
                    if (parent != null && !parent.m_isDone && parent.m_waitChild == coroutine_)
                    {
                        parent.m_waitChild = null;
                        Step(parent);
                    }
                    return;
                }
                object current = coroutine_.m_routine.Current;
                if (current is IEnumerator nested)
                {
                    current = StartCoroutine(coroutine_.m_owner, nested);
                }
                if (current is Coroutine child)
                {
                    if (child.m_isDone)
                    {
                        continue;
                    }
                    child.m_parent = coroutine_;
                    coroutine_.m_waitChild = child;
                    return;
                }
                coroutine_.m_resumeFrame = m_frame + 1;
                coroutine_.m_resumeTime = current is WaitForSeconds wait ? m_time + wait.m_seconds : 0f;
                return;
            }
        }

        #endregion

        /// <summary>
        /// 1フレーム進める
        /// </summary>
        internal static void Frame()
        {
            m_frame++;
            // Time advances by a fixed 1/30 second per frame here, unlike Unity, where the frame
            // time is measured and varies.
            m_time += DELTA_TIME;

            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (IsRunnable(behaviour) && behaviour.m_isAwaked && !behaviour.m_isStarted)
                {
                    behaviour.m_isStarted = true;
                    Invoke(behaviour, "Start");
                }
            }

            foreach (MonoBehaviour behaviour in ActiveBehaviours())
            {
                if (IsRunnable(behaviour) && behaviour.m_isStarted)
                {
                    Invoke(behaviour, "Update");
                }
            }

            // No LateUpdate pass runs here, unlike Unity, which calls LateUpdate after Update.
            // Animations also step before coroutines resume, whereas Unity resumes yield-null and
            // WaitForSeconds coroutines right after Update and evaluates animations later.
            foreach (Animation animation in m_listAnimation.ToArray())
            {
                if (animation.m_isDestroyed)
                {
                    m_listAnimation.Remove(animation);
                    continue;
                }
                animation.Step();
            }

            foreach (Coroutine coroutine in s_listCoroutine.ToArray())
            {
                if (!coroutine.m_isDone && coroutine.m_waitChild == null && m_frame >= coroutine.m_resumeFrame && m_time >= coroutine.m_resumeTime - 0.0001f)
                {
                    Step(coroutine);
                }
            }

            foreach (UnityEngine.Object obj in s_listPendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            s_listPendingDestroy.Clear();

            if (m_pendingScene != null)
            {
                string scene = m_pendingScene;
                m_pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>
        /// シーン読み込み（残すもの以外のルートを破棄してホストのローダーを呼ぶ）
        /// </summary>
        internal static void LoadScene(string name_)
        {
            foreach (GameObject root in new List<GameObject>(s_listRoot))
            {
                if (!root.m_isDontDestroy)
                {
                    DestroyNow(root);
                }
            }
            m_sceneName = name_;
            Host.Print("scene " + name_);
            Host.SceneLoader?.Invoke(name_);
        }
    }
}
