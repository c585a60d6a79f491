// EnhancedScroller（アセットストアのパッケージ）の代替（スタンドイン）：表示範囲は無く、データの数だけセルを順に並べる
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    /// <summary> セルの基底 </summary>
    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }

    /// <summary> データとセルを渡す側 </summary>
    public interface IEnhancedScrollerDelegate
    {
        /// <summary> セルの数 </summary>
        int GetNumberOfCells(EnhancedScroller scroller);
        /// <summary> セルの寸法 </summary>
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        /// <summary> セル </summary>
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    /// <summary> スクロールするリスト </summary>
    public class EnhancedScroller : MonoBehaviour
    {
        //! 今のセル
        private readonly List<EnhancedScrollerCellView> m_listCell = new List<EnhancedScrollerCellView>();

        /// <summary> データとセルを渡す側 </summary>
        public IEnhancedScrollerDelegate Delegate { get; set; }

        /// <summary> スクロール位置（0..1） </summary>
        public float NormalizedScrollPosition { get; private set; }

        /// <summary> セルを作り直す </summary>
        public void ReloadData()
        {
            ReloadData(0f);
        }

        /// <summary> セルを作り直してスクロール位置を戻す </summary>
        public void ReloadData(float scrollPositionFactor_)
        {
            foreach (EnhancedScrollerCellView cell in m_listCell)
            {
                Destroy(cell.gameObject);
            }
            m_listCell.Clear();
            // The factor is only stored, and no content moves.
            NormalizedScrollPosition = scrollPositionFactor_;
            int count = Delegate == null ? 0 : Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                m_listCell.Add(Delegate.GetCellView(this, i, i));
            }
        }

        /// <summary> プレハブからセルを作る（このスクローラーの子） </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab_)
        {
            // A new child is always made. The package's GetCellView first reuses a recycled cell
            // with the same identifier.
            return Instantiate(cellPrefab_, transform);
        }
    }
}
