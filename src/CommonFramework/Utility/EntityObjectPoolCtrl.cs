/*
 * Base for pooled entities. Active looks up and caches the object's ObjectPoolCtrl, activates the
 * object and then runs ActiveProcess. Deactive runs DeactiveProcess first and then hands the
 * object back to the pool, or just deactivates it when no ObjectPoolCtrl was cached. Because the
 * lookup happens only in Active, a Deactive call before any Active call takes the deactivate path.
 */
using UnityEngine;
using CommonFramework;

namespace CommonFramework
{
    /// <summary>
    /// 오브젝트 풀링을 사용하는 객체들은 이 하나의 스크립트만 상속받는다
    /// </summary>
    public abstract class EntityObjectPoolCtrl : MonoBehaviour
    {
        private ObjectPoolCtrl  m_objectPoolCtrl;
        
        public void Active()
        {
            if (m_objectPoolCtrl == null)
            {
                m_objectPoolCtrl = gameObject.GetComponent<ObjectPoolCtrl>();
            }
        
            gameObject.SetActive(true);
            ActiveProcess();
        }
        
        public void Deactive()
        {
            DeactiveProcess();
        
            if (m_objectPoolCtrl != null)
            {
                m_objectPoolCtrl.ReturnObjectPool();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        
        protected abstract void ActiveProcess();
        protected abstract void DeactiveProcess();
    }
}
