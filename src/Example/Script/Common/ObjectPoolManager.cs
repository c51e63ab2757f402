/*
 * Keeps reusable GameObjects in queues keyed by name. RegisterObject only queues a request, and
 * RegisterStart runs a coroutine that loads each request through ResourceManager, makes Count
 * instances and parks them with ReturnObject. GetObject hands out a parked object by the key
 * "bundleName/resourceName". ReturnObject strips an object, deactivates it and queues it under its
 * ObjectPoolCtrl.ObjectName. ResourceManager's non-origin async getters call GetObject first, so a
 * pooled object is served before any load.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace CommonFramework
{
    public sealed class ObjectPoolManager : GameObjectSingleton<ObjectPoolManager>
    {
        private class ObjectPoolItem
        {
            public string BundleName { get; set; }
            public string ResourceName { get; set; }
            public bool IsInResourcePath { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Parked, inactive objects per key; a queue per key means the oldest returned object is
        /// handed out first.
        /// </summary>
        private Dictionary<string, Queue<Object>> m_objectPool;
        private Queue<ObjectPoolItem> m_registerQueue;

        public ObjectPoolManager()
        {
            m_objectPool = new Dictionary<string, Queue<Object>>();
            m_registerQueue = new Queue<ObjectPoolItem>();
        }

        /// <summary>
        /// Object pool init
        /// </summary>
        public static void ObjectPoolCtrlInit(Object obj, string bundleName, string resourceName)
        {
            // Only a GameObject carrying an ObjectPoolCtrl receives its bundle and resource name;
            // any other object, or null, is left as it is.
            if (obj != null)
            {
                var go = obj as GameObject;
                if (go != null)
                {
                    var objectPoolCtrl = go.GetComponent<ObjectPoolCtrl>();
                    if (objectPoolCtrl != null)
                    {
                        objectPoolCtrl.Init(bundleName, resourceName);
                    }
                }
            }
        }

        /// <summary>
        /// 註冊物件池項目 (尚未執行加入物件池)
        /// bundleName : RegisterStart 參數放完整 bundle path => "moduleName/bundleName" 或 "bundleName" 或 "bundleName.unity3d" 或 "moduleName/bundleName.unity3d"
        /// isInResourcePath => to set bundleName as folder name in Resources folder
        /// </summary>
        public void RegisterObject(string bundleName, string resourceName, bool isInResourcePath = false, int count = 1)
        {
            // Nothing loads yet; duplicate registrations stay separate items, and each adds its
            // own Count instances.
            m_registerQueue.Enqueue(new ObjectPoolItem() { BundleName = bundleName, ResourceName = resourceName, IsInResourcePath = isInResourcePath, Count = count });
        }

        /// <summary>
        /// 註冊物件池項目開始 => main program for object pool
        /// </summary>
        public void RegisterStart(UnityAction callback)
        {
            // With an empty queue the callback runs synchronously, before RegisterStart returns;
            // otherwise the coroutine calls it after every item is handled.
            if (m_registerQueue.Count > 0)
            {
                StartCoroutine(RegisterObject(callback));
            }
            else
            {
                if (callback != null)
                    callback();
            }
        }


        /// <summary>
        /// 取得物件
        /// </summary>
        public Object GetObject(string bundleName, string resourceName)
        {
            Object obj = null;
            // Example: ("ui/effects", "Spark") looks up "ui/effects/Spark"; a missing key or an
            // empty queue yields null, which callers treat as a pool miss.
            string key = string.Format("{0}/{1}", bundleName, resourceName);
            if (m_objectPool.ContainsKey(key))
            {
                if (m_objectPool[key].Count > 0)
                {
                    obj = m_objectPool[key].Dequeue();
                    (obj as GameObject).transform.parent = null;
                }
            }
            return obj;
        }

        /// <summary>
        /// 歸還物件
        /// </summary>
        public void ReturnObject(ObjectPoolCtrl obj)
        {
            if (obj != null)
            {
                Queue<Object> objQueue = null;
                // The queue is created on the first return of a name, so an object can be returned
                // without ever having been registered.
                if (m_objectPool.ContainsKey(obj.ObjectName))
                {
                    objQueue = m_objectPool[obj.ObjectName];
                }
                else
                {
                    objQueue = new Queue<Object>();
                    m_objectPool.Add(obj.ObjectName, objQueue);
                }

                // Scripts are removed unless they implement IDontDestroyObjectPoolReturn, so
                // behaviour added during use does not travel with the reused object; Destroy takes
                // effect at the end of the frame.
                var components = obj.gameObject.GetComponents(typeof(MonoBehaviour));
                for (int i = 0; i < components.Length; i++)
                {
                    if (!(components[i] is IDontDestroyObjectPoolReturn || components[i] is Animator))
                    {
                        Destroy(components[i]);
                    }
                }

                // The object is parked under the manager with its local transform reset, and
                // deactivated before it is queued.
                obj.transform.parent = transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                obj.gameObject.SetActive(false);
                objQueue.Enqueue(obj.gameObject);
            }
        }

        /// <summary>
        /// 清除整個物件池
        /// </summary>
        public void ClearPool()
        {
            // The values are copied to a list before each queue is emptied; the dictionary is then
            // cleared, so later returns start new queues.
            m_objectPool.Values.ToList().ForEach(obj => ClearPool(obj));
            m_objectPool.Clear();
        }

        /// <summary>
        /// 清除某一個物件池
        /// </summary>
        private void ClearPool(Queue<Object> objQueue)
        {
            while (objQueue.Count > 0)
            {
                var obj = objQueue.Dequeue();
                var go = obj as GameObject;
                // Objects with a 2D or 3D collider are destroyed at the end of the frame; all
                // others are destroyed at once.
                if (go.GetComponent<Collider>() || go.GetComponent<Collider2D>())
                {
                    Destroy(obj);
                }
                else
                {
                    DestroyImmediate(obj);
                }
            }
        }

        /// <summary>
        /// Register object協程
        /// </summary>
        private IEnumerator RegisterObject(UnityAction callback)
        {
            yield return null;
            while (m_registerQueue.Count > 0)
            {
                var item = m_registerQueue.Dequeue();

                ResRequest rr = null;

                // 這裡主要先做初始物件池使用, 初始物件池假設為一個BundleName指向一個ObjectPoolCtrl
                if (item.IsInResourcePath)
                {
                    // Resources path; the pool lookup is off, so the load always produces new
                    // instances.
                    rr = ResourceManager.Instance.GetResourceAsync(item.BundleName, item.ResourceName, false);
                    yield return null;
                }
                else
                {
                    // assetbundle
                    rr = ResourceManager.Instance.GetResourceAsyncAtAssetBundle(item.BundleName, item.ResourceName, false, false);
                    // Null when not in AssetBundle mode or when the bundle is not loaded, so the
                    // same names are then tried as a Resources path.
                    if (rr == null)
                    {
                        rr = ResourceManager.Instance.GetResourceAsync(item.BundleName, item.ResourceName, false);
                        yield return null;
                    }
                }


                if (rr != null)
                {
                    // Polls once per frame; a request that never completes keeps the coroutine
                    // here, and the callback is not reached.
                    while (!rr.IsDone)
                        yield return null;

                    for (int i = 0; i < item.Count; i++)
                    {
                        // Each GetAsset call instantiates a fresh copy of the loaded prefab, so
                        // Count = 3 gives three pooled instances, one per frame.
                        var objectPoolCtrl = rr.GetAsset<GameObject>()?.GetComponent<ObjectPoolCtrl>();
                        if (objectPoolCtrl == null)
                        {
                            // A prefab without ObjectPoolCtrl ends this item after the log; the
                            // remaining items still run.
                            Debugger.Error("ObjectPoolCtrl is null. bundleName : {0}, resourceName : {1}", item.BundleName, item.ResourceName);
                            break;
                        }
                        objectPoolCtrl.Init(item.BundleName, item.ResourceName);
                        ReturnObject(objectPoolCtrl);

                        yield return null;
                    }
                }
            }

            if (callback != null)
                callback();
        }
    }
}
