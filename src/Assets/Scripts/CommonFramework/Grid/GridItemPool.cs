/*
 * Pools UI grid rows built from one prefab. GetItem takes an idle object from the queue or
 * instantiates the prefab, parents it under the content object and records it as in use. The
 * return methods close an item, park it inactive under the pool's own transform and queue it for
 * reuse. Awake must run before any other call, because it creates both collections. The prefab
 * needs a RectTransform, because both paths reset layout through ResetUITransform.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CommonFramework
{
    public class GridItemPool : MonoBehaviour
    {
        [SerializeField]
        protected GameObject    m_content;

        [SerializeField]
        private GameObject      m_itemPrefab;

        [SerializeField]
        private Vector3         m_rescale = Vector3.one;

        protected List<GameObject>  m_usingItem;
        private Queue<GameObject>   m_remainItem;

        public virtual T GetItem<T>() where T : BaseGridItem, new()
        {
            GameObject item = null;
            if (m_remainItem.Count != 0)
            {
                item = m_remainItem.Dequeue();
            }
            else
            {
                item = Instantiate(m_itemPrefab);
            }

            FrameworkDefinition.ResetUITransform(item.transform, m_content.transform);
            // Applied after ResetUITransform has set the scale to one, so m_rescale is the scale
            // every handed-out item ends with.
            item.transform.localScale = m_rescale;
            item.SetActive(true);

            m_usingItem.Add(item);

            // Returns null when the prefab has no T component, but the object is still counted as
            // in use.
            return item.GetComponent<T>();
        }

        public List<T> GetUsingItemList<T>() where T : BaseGridItem, new()
        {
            return m_usingItem.ConvertAll((obj) =>
            {
                return obj.GetComponent<T>();
            });
        }

        public T GetItemAtIndex<T>(int index) where T : MonoBehaviour
        {
            // The index follows the order in which GetItem handed items out and shifts down as
            // earlier items are returned; an index at or past the end yields null.
            if (index >= m_usingItem.Count)
            {
                return default(T);
            }

            return m_usingItem[index].GetComponent<T>();
        }

        public void ReturnPoolItem(GameObject item)
        {
            m_usingItem.Remove(item);
            ReturnPool(item);
        }

        public virtual void ReturnPoolAllItem()
        {
            m_usingItem.ForEach((obj) =>
            {
                ReturnPool(obj);
            });
            m_usingItem.Clear();
        }

        public virtual void Reposition()
        {
        }

        void Awake()
        {
            m_remainItem = new Queue<GameObject>();
            m_usingItem = new List<GameObject>();
        }

        void ReturnPool(GameObject item)
        {
            BaseGridItem gridItem = item.GetComponent<BaseGridItem>();

            if (gridItem != null)
            {
                gridItem.Close();
            }

            FrameworkDefinition.ResetUITransform(item.transform, transform);
            item.SetActive(false);

            m_remainItem.Enqueue(item);
        }
    }
}
