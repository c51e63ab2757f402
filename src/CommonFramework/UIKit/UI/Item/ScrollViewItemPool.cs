using UnityEngine;
using UnityEngine.UI;

namespace CommonFramework
{
    /// <summary> Scroll View </summary>
    public sealed class ScrollViewItemPool : GridItemPool
    {
        /// <summary> CurrentVisibleInView Callback </summary>
        public delegate void OnCurrentVisibleInView(int startIndex, int totalCountInView);

        /// <summary> ScrollView ScrollRect </summary>
        [SerializeField]
        private ScrollRect m_scrollRect;

        /// <summary> 데이터 개수를 10개까지만 생성 하도록 설정. </summary>
        [SerializeField]
        private bool m_usingCurrentVisible = false;
        /// <summary> CurrentVisible일때 기본 Preload 페이지 숫자. </summary>
        [SerializeField]
        private int m_defaultPreloadPageWhenCurrentVisible = 3;

        /// <summary> Slot 기본 좌표 </summary>
        private Vector2 m_defaultOffset;
        /// <summary> Scroll View 크기 </summary>
        private Vector2 m_scrollViewSize;
        /// <summary> Slot Item 크기 </summary>
        private Vector2 m_slotSize;

        /// <summary> View에 표현될 Item 개수 </summary>
        private int m_totalCountInView;

        /// <summary> CurrentVisibleInView Callback </summary>
        public OnCurrentVisibleInView CurrentVisibleInViewCallbacks { get; set; }

        /// <summary> 초기화 </summary>
        private void Init()
        {
        }

        /// <summary> Slot Item 가져오기. </summary>
        /// <typeparam name="T"> Slot Item </typeparam>
        /// <returns> Slot Item </returns>
        public override T GetItem<T>()
        {
            return base.GetItem<T>();
        }

        /// <summary> Slot Positioning <summary>
        public override void Reposition()
        {
        }

        /// <summary> 사용중인 Item 중 가장 첫 번째 Item. <summary>
        /// <typeparam name="T"> BaseGridItem </typeparam>
        /// <returns> BaseGridItem </returns>
        public T GetFirstUsingItem<T>() where T : BaseGridItem, new()
        {
            if (m_usingItem.Count == 0) { return null; }

            return m_usingItem[0].GetComponent<T>();
        }
    }
}
