/*
 * Builds and tracks UI screens on a persistent singleton. Unique screens are registered by type in
 * one dictionary and by group in per-group lists. The loading and protector screens live in their
 * own fields, and popups are handed back unregistered. Every creation path goes through
 * CreateBaseUI, which tags the object, parents it under its group's transform and initialises it.
 * Open, close and lookup by type reach only registered screens, and Clear tears those down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CommonFramework
{
    public abstract class BaseUIManager<T, UI_TYPE> : DontDestroyGameObjectSingleton<T> where T : Component where UI_TYPE : struct
    {
        /// <summary>
        /// Indexed by (int)E_UI_GROUP, so it must hold a parent for every group value that is
        /// passed in.
        /// </summary>
        [SerializeField]
        private Transform[]                             m_uiGroupParents;

        Dictionary<E_UI_GROUP, List<BaseUI<UI_TYPE>>>   m_uiGroupUIListRepo;
        Dictionary<UI_TYPE, BaseUI<UI_TYPE>>            m_uiTypeRepo;

        /// <summary>
        /// Kept outside both repositories, so Clear and the type lookups never reach these screens.
        /// </summary>
        BaseUI<UI_TYPE>                                 m_loadingUI;
        BaseUI<UI_TYPE>                                 m_protectorUI;

        public bool IsExistLoadingUI { get; set; }

        public abstract IEnumerator Init();

        protected BaseUIManager()
        {
            // UI Group 별 관리 
            m_uiGroupUIListRepo     = new Dictionary<E_UI_GROUP, List<BaseUI<UI_TYPE>>>();
            // 생성되어 있는 Unique UI를 저장 
            m_uiTypeRepo            = new Dictionary<UI_TYPE, BaseUI<UI_TYPE>>();
            
            IsExistLoadingUI        = false;
        }
        
        #region Create UI

        /// <summary>
        /// UI 오브젝트의 BaseUI에 그룹과 타입을 설정하고 그룹 부모 아래로 배치한 후 초기화
        /// </summary>
        private BaseUI<UI_TYPE> CreateBaseUI(GameObject uiObj, E_UI_GROUP uiGroup, UI_TYPE uiType)
        {
            BaseUI<UI_TYPE> ui = uiObj.GetComponent<BaseUI<UI_TYPE>>();
            ui.SetUIType(uiGroup, uiType);

            FrameworkDefinition.ResetUITransform(ui.transform, m_uiGroupParents[(int)ui.UIGroup]);
            ui.Init();

            return ui;
        }

        /// <summary>
        /// Sets up uiObj itself and does not instantiate a copy.
        /// </summary>
        protected void CreateUI(GameObject uiObj, E_UI_GROUP uiGroup, UI_TYPE uiType)
        {
            List<BaseUI<UI_TYPE>> uiGroupList = null;
            // The group list is created before the type check, so a group gets an entry even when
            // the only UI offered for it is a duplicate.
            if (m_uiGroupUIListRepo.ContainsKey(uiGroup))
            {
                uiGroupList = m_uiGroupUIListRepo[uiGroup];
            }
            else
            {
                uiGroupList = new List<BaseUI<UI_TYPE>>();
                m_uiGroupUIListRepo.Add(uiGroup, uiGroupList);
            }

            // A second call for a type that is already registered does nothing: the earlier UI
            // stays, and uiObj is left unparented and uninitialised.
            if (m_uiTypeRepo.ContainsKey(uiType) == false)
            {
                BaseUI<UI_TYPE> ui = CreateBaseUI(uiObj, uiGroup, uiType);

                uiGroupList.Add(ui);
                m_uiTypeRepo.Add(ui.UIType, ui);
            }
        }

        protected void CreateLoadingUI(GameObject uiObj, E_UI_GROUP uiGroup, UI_TYPE uiType)
        {
            // Only the first call has any effect, as with the protector UI below; later calls
            // leave the given object untouched.
            if (m_loadingUI == null)
            {
                m_loadingUI = CreateBaseUI(uiObj, uiGroup, uiType);
                IsExistLoadingUI = true;
            }
        }

        protected void CreateProtectorUI(GameObject uiObj, E_UI_GROUP uiGroup, UI_TYPE uiType)
        {
            if (m_protectorUI == null)
            {
                m_protectorUI = CreateBaseUI(uiObj, uiGroup, uiType);
            }
        }

        /// <summary>
        /// Popup UI는 n개의 UI가 생길 수 있기 때문에, m_uiTypeRepo에 저장하지 않음. 따라서 관리를 해줘야 함.
        /// </summary>
        protected BaseUI<UI_TYPE> CreatePopupUI(GameObject uiObj, E_UI_GROUP uiGroup, UI_TYPE uiType)
        {
            BaseUI<UI_TYPE> popupUI = null;
            // A null uiObj returns null. Otherwise the copy is set up, not uiObj, and the caller
            // must keep track of it.
            if (uiObj != null)
            {
                GameObject popupUIObj   = GameObject.Instantiate(uiObj);
                popupUI                 = CreateBaseUI(popupUIObj, uiGroup, uiType);
            }

            return popupUI;
        }

        #endregion

        /// <summary>
        /// all clear ui list and repo 
        /// </summary>
        public virtual void Clear()
        {
            List<List<BaseUI<UI_TYPE>>> uiGroups = m_uiGroupUIListRepo.Values.ToList();
            List<BaseUI<UI_TYPE>> uiTypes = m_uiTypeRepo.Values.ToList();

            // The group lists are emptied but their keys stay, so CreateUI reuses them.
            uiGroups.ForEach((obj) =>
            {
                obj.Clear();
            });

            for (int i = 0; i < uiTypes.Count; ++i)
            {
                // Each unique UI is closed before its object is destroyed, so Close still acts on
                // a live object.
                uiTypes[i].Close();
                Destroy(uiTypes[i].gameObject);
            }
            // The loading and protector UIs and any popups are not affected by Clear.
            m_uiTypeRepo.Clear();
        }

        public void OpenLoadingUI()
        {
            if (m_loadingUI != null)
            {
                m_loadingUI.Open();
            }
        }

        public void CloseLoadingUI()
        {
            if (m_loadingUI != null)
            {
                // The coroutine waits one frame before closing, so an OpenLoadingUI call within
                // that frame is undone when the coroutine resumes.
                StartCoroutine(CloseLoadingUIFrameSkip());
            }
        }

        /// <summary>
        /// Returns null and opens nothing when the type was never registered through CreateUI.
        /// </summary>
        protected BaseUI<UI_TYPE> OpenBaseUI(UI_TYPE uiType)
        {
            BaseUI<UI_TYPE> ui = null;
            if (m_uiTypeRepo.ContainsKey(uiType))
            {
                ui = m_uiTypeRepo[uiType];
                ui.Open();
            }
            return ui;
        }

        protected BaseUI<UI_TYPE> CloseBaseUI(UI_TYPE uiType)
        {
            BaseUI<UI_TYPE> ui = null;
            if (m_uiTypeRepo.ContainsKey(uiType))
            {
                ui = m_uiTypeRepo[uiType];
                ui.Close();
            }
            return ui;
        }

        protected BaseUI<UI_TYPE> GetBaseUI(UI_TYPE uiType)
        {
            BaseUI<UI_TYPE> ui = null;
            if (m_uiTypeRepo.ContainsKey(uiType))
            {
                ui = m_uiTypeRepo[uiType];
            }
            return ui;
        }

        #region Coroutine

        IEnumerator CloseLoadingUIFrameSkip()
        {
            yield return null;
            m_loadingUI.Close();
        }

        #endregion
    }
}
