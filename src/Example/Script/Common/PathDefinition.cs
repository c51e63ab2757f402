using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Path definition
    /// </summary>
    public class PathDefinition : MonoBehaviour
    {
        /// <summary>
        /// [SerializeField] path color for gizmos on scene
        /// </summary>
        [SerializeField]
        private Color m_pathColor = Color.blue;

        /// <summary>
        /// [SerializeField] point size for gizmos on scene
        /// </summary>
        [Range(0f, 1f)]
        [SerializeField]
        private float m_pointSize = 0.2f;

        /// <summary>
        /// [SerializeField] point color for gizmos on scene
        /// </summary>
        [SerializeField]
        private Color m_pointColor = Color.red;

        /// <summary>
        /// [SerializeField] the step between lines
        /// </summary>
        [SerializeField]
        private float m_step = 30;

        /// <summary>
        /// [SerializeField] path follow type
        /// </summary>
        [SerializeField]
        private E_PATH_FOLLOW_TYPE m_pathFollowType;

        /// <summary>
        /// Path point list
        /// </summary>
        public List<Vector3> PathPointList { get; private set; }

        /// <summary>
        /// Get path follow type
        /// </summary>
        public E_PATH_FOLLOW_TYPE PathFollowType
        {
            get { return m_pathFollowType; }
        }

        /// <summary>
        /// Is path follow once
        /// </summary>
        public bool IsPathFollowOnce
        {
            get { return PathFollowType == E_PATH_FOLLOW_TYPE.ONCE; }
        }

        /// <summary>
        /// Unity's Start function
        /// </summary>
        private void Start()
        {
            // FollowPath.Start also loads the list, because the order of the two Start calls is
            // not fixed.
            LoadPathPointList();
        }

        /// <summary>
        /// Load path point list
        /// </summary>
        public void LoadPathPointList()
        {
            // Replaces the list on each call. Children moved later appear only after another call,
            // and FollowPath keeps its own copy from Init.
            PathPointList = new List<Vector3>();

            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                // World positions in child order, so the hierarchy order defines the path.
                PathPointList.Add(gameObject.transform.GetChild(i).position);
            }
        }

        /// <summary>
        /// Unity's OnDrawGizmos function
        /// </summary>
        private void OnDrawGizmos()
        {
            // Gizmos read the children live in the editor, unlike PathPointList, which is a
            // snapshot.
            Transform pre = null;

            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                var cur = gameObject.transform.GetChild(i);
                // The first child has no predecessor, so only its sphere is drawn.
                if (pre != null)
                {
                    Gizmos.color = m_pathColor;
                    Gizmos.DrawLine(cur.position, pre.position);
                }
                pre = cur;

                Gizmos.color = m_pointColor;
                Gizmos.DrawSphere(pre.position, m_pointSize);
            }
        }
    }
}
