// Unity エンジンの代替（スタンドイン）：ホストが動かす部分（フレーム、タッチ、タップ、画面出力、出力行、リセット）
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
    /// <summary>
    /// ホスト（プレイヤーやテスト）から世界を動かす窓口
    /// </summary>
    public static class Host
    {
        //! 名前から探したコンポーネント型
        private static readonly Dictionary<string, Type> s_dicType = new Dictionary<string, Type>();
        //! 型を探すアセンブリ
        private static readonly List<Assembly> s_listAssembly = new List<Assembly> { typeof(Host).Assembly };
        //! ポインターを押したオブジェクト
        private static GameObject s_pointerTarget;
        //! ポインターを押した位置
        private static Vector2 s_pointerStart;

        /// <summary> シーンのルートを作るローダー（シーン名を受け取る） </summary>
        public static Action<string> SceneLoader { get; set; }

        /// <summary> 出力先（既定は標準出力） </summary>
        public static Action<string> Output { get; set; } = Console.WriteLine;

        /// <summary> これまでに出力した行 </summary>
        public static List<string> Lines { get; } = new List<string>();

        /// <summary> 保存フォルダ </summary>
        public static string PersistentDataPath { get; set; } = DefaultDataPath();

        /// <summary> 通信状態 </summary>
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        private static string DefaultDataPath()
        {
            string name = Assembly.GetEntryAssembly()?.GetName().Name ?? "UnityStandIn";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn", name);
        }

        /// <summary>
        /// 世界を空にする（テストの間で）
        /// </summary>
        public static void Reset()
        {
            World.Reset();
            UnityEngine.Resources.Reset();
            PlayerPrefs.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Lines.Clear();
            s_pointerTarget = null;
        }

        /// <summary>
        /// プレハブのコンポーネント名を探すアセンブリを加える
        /// </summary>
        public static void UseAssembly(Assembly assembly_)
        {
            if (!s_listAssembly.Contains(assembly_))
            {
                s_listAssembly.Add(assembly_);
            }
        }

        internal static Type FindType(string name_)
        {
            if (!s_dicType.TryGetValue(name_, out Type type))
            {
                foreach (Assembly assembly in s_listAssembly)
                {
                    foreach (Type item in assembly.GetTypes())
                    {
                        if (item.Name == name_ && typeof(Component).IsAssignableFrom(item))
                        {
                            type = item;
                        }
                    }
                }
                s_dicType[name_] = type;
            }
            return type;
        }

        /// <summary> 出力 </summary>
        public static void Print(string line_)
        {
            Lines.Add(line_);
            Output?.Invoke(line_);
        }

        internal static void PrintException(Exception e_)
        {
            string trace = e_.StackTrace ?? string.Empty;
            int end = trace.IndexOf('\n');
            Print("error " + e_.GetType().Name + ": " + e_.Message + " " + (end >= 0 ? trace.Substring(0, end) : trace).Trim());
        }

        /// <summary> 現在のシーン名 </summary>
        public static string SceneName { get { return World.m_sceneName; } }

        /// <summary> 経過秒数 </summary>
        public static float Time { get { return World.m_time; } }

        /// <summary>
        /// すぐにシーンを読み込む（起動時）
        /// </summary>
        public static void LoadScene(string name_)
        {
            World.LoadScene(name_);
        }

        /// <summary>
        /// 1フレーム進める（タッチは次のフレームで止まるか消える）
        /// </summary>
        public static void Frame()
        {
            World.Frame();
            if (World.m_touch.HasValue)
            {
                Touch touch = World.m_touch.Value;
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    World.m_touch = null;
                }
                else
                {
                    touch.phase = TouchPhase.Stationary;
                    World.m_touch = touch;
                }
            }
        }

        /// <summary> 指が触れる </summary>
        public static void TouchDown(float x_, float y_)
        {
            SetTouch(new Vector2(x_, y_), TouchPhase.Began);
        }

        /// <summary> 指が動く </summary>
        public static void TouchMove(float x_, float y_)
        {
            SetTouch(new Vector2(x_, y_), TouchPhase.Moved);
        }

        /// <summary> 指が離れる </summary>
        public static void TouchUp()
        {
            SetTouch(World.m_lastTouchPosition, TouchPhase.Ended);
        }

        private static void SetTouch(Vector2 position_, TouchPhase phase_)
        {
            World.m_touch = new Touch { position = position_, phase = phase_ };
            World.m_lastTouchPosition = position_;
        }

        #region UI 操作

        //! 名前（パスの末尾、NAME#k）でオブジェクトを探す
        private static GameObject FindTarget(string name_)
        {
            int k = 1;
            int sharp = name_.LastIndexOf('#');
            if (sharp > 0 && int.TryParse(name_.Substring(sharp + 1), out int index))
            {
                k = index;
                name_ = name_.Substring(0, sharp);
            }
            foreach (GameObject obj in World.AllObjects())
            {
                if (IsMatch(obj, name_) && --k == 0)
                {
                    return obj;
                }
            }
            return null;
        }

        private static string BaseName(string name_)
        {
            return name_.EndsWith("(Clone)") ? name_.Substring(0, name_.Length - 7) : name_;
        }

        private static bool IsMatch(GameObject obj_, string path_)
        {
            string[] names = path_.Split('/');
            Transform current = obj_.transform;
            for (int i = names.Length - 1; i >= 0; i--)
            {
                if (ReferenceEquals(current, null) || (current.gameObject.name != names[i] && BaseName(current.gameObject.name) != names[i]))
                {
                    return false;
                }
                current = current.parent;
            }
            return true;
        }

        //! タップが届かない理由（届くなら null）
        private static string BlockReason(GameObject obj_)
        {
            if (!obj_.activeInHierarchy)
            {
                return "inactive";
            }
            for (Transform t = obj_.transform; !ReferenceEquals(t, null); t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                // Any ancestor group with interactable or blocksRaycasts turned off blocks every
                // tap. Unity stops the walk at a group with ignoreParentGroups set, and there
                // interactable disables Selectables rather than raycasts.
                if (group != null && (!group.interactable || !group.blocksRaycasts))
                {
                    return "blocked by the CanvasGroup of " + t.gameObject.name;
                }
            }
            Button button = obj_.GetComponent<Button>();
            if (button != null && !button.enabled)
            {
                return "button disabled";
            }
            if (button != null && !button.interactable)
            {
                return "button not interactable";
            }
            return null;
        }

        private static bool IsTappable(GameObject obj_)
        {
            if (BlockReason(obj_) != null)
            {
                return false;
            }
            foreach (Component component in obj_.m_listComponent)
            {
                if (component is Button || component is IPointerClickHandler || component is IPointerDownHandler)
                {
                    return true;
                }
            }
            return false;
        }

        private static GameObject Reach(string name_)
        {
            GameObject obj = FindTarget(name_);
            string reason = obj == null ? "not found" : BlockReason(obj);
            if (reason != null)
            {
                Print("tap " + name_ + ": " + reason);
                return null;
            }
            return obj;
        }

        private static PointerEventData EventData()
        {
            return new PointerEventData { position = World.m_lastTouchPosition };
        }

        private static void Click(GameObject obj_)
        {
            // Events go only to components on the named object. Unity's event system bubbles a
            // click up to the nearest ancestor with a handler, so here tapping a Button's child
            // label reaches nothing.
            foreach (Component component in obj_.m_listComponent.ToArray())
            {
                (component as IPointerClickHandler)?.OnPointerClick(EventData());
            }
            Button button = obj_.GetComponent<Button>();
            if (button != null)
            {
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// UI オブジェクトをクリックする（ポインター処理のあとボタンの onClick）
        /// </summary>
        public static void Tap(string name_)
        {
            GameObject obj = Reach(name_);
            if (obj == null)
            {
                return;
            }
            // No raycast decides the target, because the object is picked by name. Unlike in
            // Unity, an element covered by another UI element still receives the tap.
            foreach (Component component in obj.m_listComponent.ToArray())
            {
                (component as IPointerDownHandler)?.OnPointerDown(EventData());
            }
            foreach (Component component in obj.m_listComponent.ToArray())
            {
                (component as IPointerUpHandler)?.OnPointerUp(EventData());
            }
            Click(obj);
        }

        /// <summary>
        /// タッチした指の下の UI オブジェクトにポインターを押す
        /// </summary>
        public static void PointerDown(string name_)
        {
            s_pointerTarget = Reach(name_);
            s_pointerStart = World.m_lastTouchPosition;
            if (s_pointerTarget == null)
            {
                return;
            }
            foreach (Component component in s_pointerTarget.m_listComponent.ToArray())
            {
                (component as IPointerDownHandler)?.OnPointerDown(EventData());
            }
        }

        /// <summary>
        /// ポインターを離す（10px 未満の移動ならクリック）
        /// </summary>
        public static void PointerUp()
        {
            GameObject obj = s_pointerTarget;
            s_pointerTarget = null;
            if (obj == null || obj.m_isDestroyed)
            {
                return;
            }
            foreach (Component component in obj.m_listComponent.ToArray())
            {
                (component as IPointerUpHandler)?.OnPointerUp(EventData());
            }
            if (Vector2.Distance(s_pointerStart, World.m_lastTouchPosition) < 10f && BlockReason(obj) == null)
            {
                Click(obj);
            }
        }

        #endregion

        #region 画面

        private static float GroupAlpha(GameObject obj_)
        {
            float alpha = 1f;
            // The alpha of every ancestor group is multiplied in up to the root, whereas Unity
            // stops at a group with ignoreParentGroups set.
            for (Transform t = obj_.transform; !ReferenceEquals(t, null); t = t.parent)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null)
                {
                    alpha *= group.alpha;
                }
            }
            return alpha;
        }

        private static bool IsVisible(Graphic graphic_, float groupAlpha_)
        {
            return graphic_ != null && graphic_.enabled && groupAlpha_ * graphic_.color.a > 0.01f;
        }

        private static string Escape(string text_)
        {
            return text_.Replace("\r", string.Empty).Replace("\n", "\\n");
        }

        /// <summary>
        /// 見えているものの一覧（テキスト、画像、タップできるもの）
        /// </summary>
        public static List<string> ScreenLines()
        {
            List<string> lines = new List<string>();
            lines.Add("[screen " + World.m_sceneName + " t=" + World.m_time.ToString("0.00", CultureInfo.InvariantCulture) + "]");
            Dictionary<string, int> dicCount = new Dictionary<string, int>();
            foreach (GameObject obj in World.AllObjects())
            {
                string name = BaseName(obj.name);
                dicCount[name] = dicCount.TryGetValue(name, out int count) ? count + 1 : 1;
                Transform parent = obj.transform.parent;
                if (!obj.activeInHierarchy || (!ReferenceEquals(parent, null) && IsUnderGrid(obj)))
                {
                    continue;
                }
                float alpha = GroupAlpha(obj);
                if (alpha <= 0.01f)
                {
                    continue;
                }
                if (obj.GetComponent<GridLayoutGroup>() != null)
                {
                    string chars = GridText(obj);
                    if (chars.Length > 0)
                    {
                        lines.Add("text " + obj.name + ": " + chars);
                    }
                }
                Text text = obj.GetComponent<Text>();
                if (IsVisible(text, alpha) && !string.IsNullOrEmpty(text.text))
                {
                    lines.Add("text " + obj.name + ": " + Escape(text.text));
                }
                Image image = obj.GetComponent<Image>();
                if (IsVisible(image, alpha) && image.sprite != null)
                {
                    lines.Add("image " + obj.name + ": " + image.sprite.name);
                }
                RawImage rawImage = obj.GetComponent<RawImage>();
                if (IsVisible(rawImage, alpha) && rawImage.texture != null)
                {
                    lines.Add("image " + obj.name + ": " + rawImage.texture.name);
                }
                if (IsTappable(obj))
                {
                    lines.Add("button " + name + "#" + dicCount[name]);
                }
            }
            return lines;
        }

        private static bool IsUnderGrid(GameObject obj_)
        {
            for (Transform t = obj_.transform.parent; !ReferenceEquals(t, null); t = t.parent)
            {
                if (t.gameObject.GetComponent<GridLayoutGroup>() != null)
                {
                    return true;
                }
            }
            return false;
        }

        //! グリッドの子ごとに見えている最初のテキスト
        private static string GridText(GameObject grid_)
        {
            string chars = string.Empty;
            foreach (Transform child in grid_.transform.m_listChild)
            {
                if (!child.gameObject.activeInHierarchy || child.gameObject.m_isPendingDestroy)
                {
                    continue;
                }
                List<GameObject> list = new List<GameObject> { child.gameObject };
                for (int i = 0; i < list.Count; i++)
                {
                    Text text = list[i].GetComponent<Text>();
                    if (list[i].activeInHierarchy && IsVisible(text, GroupAlpha(list[i])) && !string.IsNullOrEmpty(text.text))
                    {
                        chars += text.text;
                        break;
                    }
                    foreach (Transform item in list[i].transform.m_listChild)
                    {
                        list.Add(item.gameObject);
                    }
                }
            }
            return Escape(chars);
        }

        #endregion
    }
}
