// Unity UI の代替（スタンドイン）：グラフィック、ボタン、グループ、レイアウト、イベント
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// テキストの配置
    /// </summary>
    public enum TextAnchor
    {
        /// <summary> 左上 </summary>
        UpperLeft,
        /// <summary> 中央上 </summary>
        UpperCenter,
    }

    /// <summary>
    /// まとめて透明度と操作を切り替える
    /// </summary>
    public sealed class CanvasGroup : Behaviour
    {
        /// <summary> 透明度 </summary>
        public float alpha { get; set; } = 1f;
        /// <summary> 操作できるか </summary>
        public bool interactable { get; set; } = true;
        /// <summary> タッチを受けるか </summary>
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>
    /// キャンバス
    /// </summary>
    public sealed class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// 引数なしの処理
    /// </summary>
    public delegate void UnityAction();

    /// <summary>
    /// イベント（JSON で結んだ処理は RemoveAllListeners でも残る）
    /// </summary>
    public class UnityEvent
    {
        //! JSON で結んだ処理
        private readonly List<(Component target, MethodInfo method)> m_listPersistent = new List<(Component, MethodInfo)>();
        //! 実行時に追加した処理
        private readonly List<UnityAction> m_listRuntime = new List<UnityAction>();

        internal void AddPersistentListener(Component target_, MethodInfo method_)
        {
            m_listPersistent.Add((target_, method_));
        }

        /// <summary> 処理を追加 </summary>
        public void AddListener(UnityAction call_)
        {
            m_listRuntime.Add(call_);
        }

        /// <summary> 実行時に追加した処理を外す </summary>
        public void RemoveAllListeners()
        {
            m_listRuntime.Clear();
        }

        /// <summary> 呼び出し（例外はエラー行にして続ける） </summary>
        public void Invoke()
        {
            foreach (var persistent in m_listPersistent.ToArray())
            {
                if (persistent.target != null)
                {
                    Call(() => persistent.method.Invoke(persistent.target, null));
                }
            }
            foreach (UnityAction call in m_listRuntime.ToArray())
            {
                Call(() => call());
            }
        }

        private static void Call(Action action_)
        {
            try
            {
                action_();
            }
            catch (TargetInvocationException e)
            {
                Host.PrintException(e.InnerException);
            }
            catch (Exception e)
            {
                Host.PrintException(e);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// ポインターの情報
    /// </summary>
    public class PointerEventData
    {
        /// <summary> 位置 </summary>
        public Vector2 position { get; set; }
    }

    /// <summary> ポインターを押した </summary>
    public interface IPointerDownHandler
    {
        /// <summary> 押した </summary>
        void OnPointerDown(PointerEventData eventData);
    }

    /// <summary> ポインターを離した </summary>
    public interface IPointerUpHandler
    {
        /// <summary> 離した </summary>
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary> クリックした </summary>
    public interface IPointerClickHandler
    {
        /// <summary> クリック </summary>
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// 描画するもの
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        /// <summary> 色 </summary>
        public Color color { get; set; } = Color.white;

        /// <summary> トランスフォーム </summary>
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    /// <summary>
    /// テキスト
    /// </summary>
    public class Text : Graphic
    {
        /// <summary> 文字列 </summary>
        public string text { get; set; } = string.Empty;
        /// <summary> 文字の大きさ </summary>
        public int fontSize { get; set; } = 14;
        /// <summary> 配置 </summary>
        public TextAnchor alignment { get; set; }

        /// <summary> 必要な高さ（行数 x 文字の大きさ） </summary>
        public float preferredHeight { get { return (text ?? string.Empty).Split('\n').Length * fontSize; } }
    }

    /// <summary>
    /// 画像
    /// </summary>
    public class Image : Graphic
    {
        /// <summary> スプライト </summary>
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// テクスチャ画像
    /// </summary>
    public class RawImage : Graphic
    {
        /// <summary> テクスチャ </summary>
        public Texture texture { get; set; }
    }

    /// <summary>
    /// 操作できる UI
    /// </summary>
    public class Selectable : MonoBehaviour
    {
        /// <summary> 操作できるか </summary>
        public bool interactable { get; set; } = true;

        /// <summary> 初期化 </summary>
        protected virtual void Awake()
        {
        }
    }

    /// <summary>
    /// ボタン
    /// </summary>
    public class Button : Selectable
    {
        /// <summary> クリック時のイベント </summary>
        public UnityEngine.Events.UnityEvent onClick { get; } = new UnityEngine.Events.UnityEvent();
    }

    /// <summary>
    /// グリッドレイアウト
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        /// <summary> セルの寸法 </summary>
        public Vector2 cellSize { get; set; }
    }

    /// <summary>
    /// 縦並びレイアウト
    /// </summary>
    public class VerticalLayoutGroup : MonoBehaviour
    {
    }

    /// <summary>
    /// スクロール
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        /// <summary> 縦の位置（1 が上） </summary>
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
