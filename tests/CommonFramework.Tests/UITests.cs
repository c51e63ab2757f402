using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CommonFramework.Tests
{
    public enum E_UI
    {
        MAIN,
        LOADING,
        PROTECTOR,
        POPUP
    }

    public class GameUIManager : BaseUIManager<GameUIManager, E_UI>
    {
        public int m_initCount;

        public override IEnumerator Init()
        {
            yield return null;
            m_initCount++;
        }

        public void Create(GameObject uiObj, E_UI uiType)
        {
            CreateUI(uiObj, E_UI_GROUP.SUB, uiType);
        }

        public void CreateLoading(GameObject uiObj)
        {
            CreateLoadingUI(uiObj, E_UI_GROUP.POPUP, E_UI.LOADING);
        }

        public void CreateProtector(GameObject uiObj)
        {
            CreateProtectorUI(uiObj, E_UI_GROUP.POPUP, E_UI.PROTECTOR);
        }

        public BaseUI<E_UI> CreatePopup(GameObject uiObj)
        {
            return CreatePopupUI(uiObj, E_UI_GROUP.POPUP, E_UI.POPUP);
        }

        public BaseUI<E_UI> Open(E_UI uiType)
        {
            return OpenBaseUI(uiType);
        }

        public BaseUI<E_UI> Close(E_UI uiType)
        {
            return CloseBaseUI(uiType);
        }

        public BaseUI<E_UI> Get(E_UI uiType)
        {
            return GetBaseUI(uiType);
        }
    }

    public class TestUI : BaseUI<E_UI>
    {
        public int m_initCount;

        public override void Init()
        {
            m_initCount++;
        }
    }

    public class Slot : BaseGridItem
    {
        public int m_closeCount;

        public override void Close()
        {
            m_closeCount++;
        }
    }

    public class UITests : HostTest
    {
        private static TestUI NewUI(GameObject uiObj)
        {
            uiObj.AddComponent<RectTransform>().localPosition = new Vector3(5f, 5f, 5f);
            return uiObj.AddComponent<TestUI>();
        }

        private static T NewItemPool<T>() where T : GridItemPool
        {
            GameObject prefab = Host.Prefab("Slot");
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Slot>();
            T pool = new GameObject("Pool").AddComponent<T>();
            Host.SetField(pool, "m_content", new GameObject("Content"));
            Host.SetField(pool, "m_itemPrefab", prefab);
            Host.SetField(pool, "m_rescale", new Vector3(2f, 2f, 2f));
            return pool;
        }

        [Fact]
        public void UIManager_PlacesOpensClosesAndClearsUIs()
        {
            GameUIManager manager = GameUIManager.Instance;
            Transform[] parents = Enumerable.Range(0, 3).Select(i => new GameObject("Group" + i).transform).ToArray();
            Host.SetField(manager, "m_uiGroupParents", parents);

            TestUI main = NewUI(new GameObject("Main"));
            manager.Create(main.gameObject, E_UI.MAIN);
            manager.Create(NewUI(new GameObject("Other")).gameObject, E_UI.MAIN);
            Assert.Equal((parents[1], Vector3.zero, 1, 1), (main.transform.parent, main.transform.localPosition, main.m_initCount, parents[1].childCount));
            Assert.Same(main, manager.Get(E_UI.MAIN));
            Assert.Same(main, manager.Close(E_UI.MAIN));
            Assert.False(IsActive(main.gameObject));
            manager.Open(E_UI.MAIN);
            Assert.True(IsActive(main.gameObject));
            Assert.Null(manager.Open(E_UI.POPUP));

            TestUI loading = NewUI(new GameObject("Loading"));
            manager.CreateLoading(loading.gameObject);
            loading.Close();
            manager.OpenLoadingUI();
            Assert.True(manager.IsExistLoadingUI && IsActive(loading.gameObject));
            manager.CloseLoadingUI();
            Assert.True(IsActive(loading.gameObject));
            Host.RunFrame();
            Assert.False(IsActive(loading.gameObject));

            TestUI protector = NewUI(new GameObject("Protector"));
            manager.CreateProtector(protector.gameObject);
            Assert.Equal((parents[2], 1), (protector.transform.parent, protector.m_initCount));

            GameObject popupPrefab = Host.Prefab("Popup");
            NewUI(popupPrefab);
            BaseUI<E_UI> popup = manager.CreatePopup(popupPrefab);
            Assert.NotSame(popup, manager.CreatePopup(popupPrefab));
            Assert.Equal((parents[2], E_UI.POPUP, E_UI_GROUP.POPUP), (popup.transform.parent, popup.UIType, popup.UIGroup));
            Assert.Null(manager.CreatePopup(null));

            manager.Clear();
            Assert.False(main);
            Assert.Null(manager.Get(E_UI.MAIN));
            Assert.True(popup && loading);
        }

        [Fact]
        public void GridItemPool_GivesItemsAndTakesThemBack()
        {
            GridItemPool pool = NewItemPool<GridItemPool>();
            Slot first = pool.GetItem<Slot>();
            Slot second = pool.GetItem<Slot>();

            Assert.Equal(("Content", new Vector3(2f, 2f, 2f)), (first.transform.parent.gameObject.name, first.transform.localScale));
            Assert.Equal(new[] { first, second }, pool.GetUsingItemList<Slot>());
            Assert.Same(second, pool.GetItemAtIndex<Slot>(1));
            Assert.Null(pool.GetItemAtIndex<Slot>(2));

            pool.ReturnPoolItem(first.gameObject);
            Assert.Equal((1, false, pool.transform), (first.m_closeCount, IsActive(first.gameObject), first.transform.parent));
            Assert.Equal(new[] { second }, pool.GetUsingItemList<Slot>());
            Assert.Same(first, pool.GetItem<Slot>());
            Assert.True(IsActive(first.gameObject));

            pool.ReturnPoolAllItem();
            Assert.Equal((2, 1), (first.m_closeCount, second.m_closeCount));
            Assert.Empty(pool.GetUsingItemList<Slot>());
            Assert.Equal(2, new[] { pool.GetItem<Slot>(), pool.GetItem<Slot>(), pool.GetItem<Slot>() }.Intersect(new[] { first, second }).Count());
        }

        [Fact]
        public void ScrollViewItemPool_GivesItsFirstUsingItem()
        {
            ScrollViewItemPool pool = NewItemPool<ScrollViewItemPool>();
            Assert.Null(pool.GetFirstUsingItem<Slot>());

            Slot first = pool.GetItem<Slot>();
            pool.GetItem<Slot>();

            Assert.Same(first, pool.GetFirstUsingItem<Slot>());
        }
    }
}
