using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// BaseUIManager가 생성, 열기, 닫기, 그룹 관리하는 UI
    /// </summary>
    public abstract class BaseUI<UI_TYPE> : MonoBehaviour where UI_TYPE : struct
    {
        public E_UI_GROUP UIGroup { get; private set; }
        public UI_TYPE UIType { get; private set; }

        public void SetUIType(E_UI_GROUP uiGroup, UI_TYPE uiType)
        {
            UIGroup = uiGroup;
            UIType  = uiType;
        }

        /// <summary>
        /// UI 별 초기화
        /// </summary>
        public abstract void Init();

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
