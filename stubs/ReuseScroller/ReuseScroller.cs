// Stand-in for the ReuseScroller library: a controller that shows a list of items as cells in its
// ScrollRect's content, and the cell base class. Setting CellData reloads the list: each item gets
// a cell, a copy of the cell prefab (field cellBase) named "<prefab>_<index>", made active, laid
// out one after another along the scroll axis (GetCellSize each, the content sized to hold them)
// and given its item through UpdateContent. Cells are reused across reloads; cells left over are
// switched off and destroyed. Every cell exists (no virtualisation).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ReuseScroller
{
    public abstract class BaseCell<T> : UIBehaviour
    {
        public abstract void UpdateContent(T item);
    }

    public abstract class BaseController<T> : UIBehaviour
    {
        public BaseCell<T> cellBase;
        public float defaultCellSize = 100f;
        protected ScrollRect scrollRect;
        protected RectTransform rectTransform;
        List<T> m_CellData = new List<T>();
        readonly List<BaseCell<T>> m_Cells = new List<BaseCell<T>>();

        public List<T> CellData
        {
            get => m_CellData;
            set
            {
                m_CellData = value ?? new List<T>();
                ReloadData();
            }
        }

        protected override void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
            rectTransform = GetComponent<RectTransform>();
        }

        protected virtual float GetCellSize(int index) => defaultCellSize;

        RectTransform Content => scrollRect != null && scrollRect.content != null ? scrollRect.content : transform as RectTransform;

        void ReloadData()
        {
            m_Cells.RemoveAll(c => c == null);
            RectTransform content = Content;
            bool horizontal = scrollRect != null && scrollRect.horizontal && !scrollRect.vertical;
            int axis = horizontal ? 0 : 1;
            var sizes = new float[m_CellData.Count];
            float total = 0;
            for (int i = 0; i < sizes.Length; i++) total += sizes[i] = GetCellSize(i);
            if (content != null)
            {
                Vector2 size = content.sizeDelta;
                size[axis] = total;
                content.sizeDelta = size;
            }
            float offset = 0;
            for (int i = 0; i < m_CellData.Count; i++)
            {
                BaseCell<T> cell = i < m_Cells.Count ? m_Cells[i] : CreateCell(content, i);
                if (cell == null) return;
                cell.gameObject.SetActive(true);
                Place(cell.transform, content, axis, offset, sizes[i]);
                offset += sizes[i];
                cell.UpdateContent(m_CellData[i]);
            }
            for (int i = m_Cells.Count - 1; i >= m_CellData.Count; i--)
            {
                m_Cells[i].gameObject.SetActive(false);
                Destroy(m_Cells[i].gameObject);
                m_Cells.RemoveAt(i);
            }
        }

        BaseCell<T> CreateCell(RectTransform content, int index)
        {
            if (cellBase == null)
            {
                Debug.LogError(name + ": the controller has no cell prefab (cellBase)");
                return null;
            }
            BaseCell<T> cell = Instantiate(cellBase, (Transform)content ?? transform);
            cell.gameObject.name = cellBase.gameObject.name + "_" + index;
            m_Cells.Add(cell);
            return cell;
        }

        static void Place(Transform cell, RectTransform content, int axis, float offset, float size)
        {
            if (content == null) return;
            Vector2 pivot = new Vector2(0.5f, 0.5f);
            if (cell is RectTransform rt)
            {
                Vector2 sd = rt.sizeDelta;
                sd[axis] = size;
                rt.sizeDelta = sd;
                pivot = rt.pivot;
            }
            Vector3 p = cell.localPosition;
            Rect r = content.rect;
            if (axis == 0) p.x = r.xMin + offset + size * pivot.x;
            else p.y = r.yMax - offset - size * (1 - pivot.y);
            cell.localPosition = p;
        }
    }
}
