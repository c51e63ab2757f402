using UnityEngine;
using System;
using CommonFramework;

namespace CommonFramework
{
    /// <summary>
    /// Object Pool 생성시 붙이는 필수 컴포넌트. Default로 등록하면, object pool 관리시 원본 프리팹을 찾을 수 있다
    /// </summary>
    public class ObjectPoolCtrl : MonoBehaviour, IDontDestroyObjectPoolReturn
    {
        private string      m_objectName    = string.Empty;
        public string       ObjectName      { get { return m_objectName; } }

        public void Init(string bundleName, string resourceName)
        {
            // The key is "bundle/resource": bundle "ui" with resource "button" gives "ui/button".
            // It stays empty until Init runs.
            m_objectName = string.Format("{0}/{1}", bundleName, resourceName);
        }

        public void ReturnObjectPool()
        {
            // Hands this object back to the pool manager singleton.
            ObjectPoolManager.Instance.ReturnObject(this);
        }
    }
}
