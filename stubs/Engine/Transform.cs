// Unity エンジンの代替（スタンドイン）：Transform・RectTransform
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// 親子関係と位置
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        //! 親
        private Transform m_parent;
        //! 子の一覧
        internal readonly List<Transform> m_listChild = new List<Transform>();

        /// <summary>
        /// ローカル座標
        /// </summary>
        public Vector3 localPosition { get; set; }

        /// <summary>
        /// ローカル寸法
        /// </summary>
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// ローカル回転
        /// </summary>
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// 親
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// 親を設定
        /// </summary>
        public void SetParent(Transform parent_)
        {
            bool before = gameObject.activeInHierarchy;
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_listChild.Remove(this);
            }
            else
            {
                World.RemoveRoot(gameObject);
            }
            // Reparenting keeps only the local values. Unity's SetParent(parent) keeps the world
            // position by default and recomputes the local position, rotation and scale.
            m_parent = parent_;
            if (!ReferenceEquals(parent_, null))
            {
                parent_.m_listChild.Add(this);
            }
            else if (!gameObject.m_isTemplate)
            {
                World.AddRoot(gameObject);
            }
            bool after = gameObject.activeInHierarchy;
            if (!before && after)
            {
                World.Activate(gameObject);
            }
            else if (before && !after)
            {
                World.Deactivate(gameObject);
            }
        }

        /// <summary>
        /// 兄弟内の順番を設定
        /// </summary>
        public void SetSiblingIndex(int index_)
        {
            List<Transform> list = ReferenceEquals(m_parent, null) ? null : m_parent.m_listChild;
            if (list == null)
            {
                World.SetRootIndex(gameObject, index_);
                return;
            }
            list.Remove(this);
            list.Insert(Mathf.Clamp(index_, 0, list.Count), this);
        }

        /// <summary>
        /// 兄弟の最後にする
        /// </summary>
        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>
        /// 子の列挙
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            // The loop runs over a copy of the child list, so children added, removed or
            // reparented during a foreach are not seen. Unity's enumerator reads the live children
            // by index.
            return new List<Transform>(m_listChild).GetEnumerator();
        }
    }

    /// <summary>
    /// UI のトランスフォーム
    /// </summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// アンカー基準の座標（ローカル座標の xy）
        /// </summary>
        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchors, but here it is just the x and y of
            // localPosition.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// 寸法
        /// </summary>
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// 左下の余白
        /// </summary>
        public Vector2 offsetMin { get; set; }

        /// <summary>
        /// 右上の余白
        /// </summary>
        public Vector2 offsetMax { get; set; }

        /// <summary>
        /// 矩形（寸法から）
        /// </summary>
        public Rect rect { get { return new Rect(sizeDelta.x, sizeDelta.y); } }
    }
}
