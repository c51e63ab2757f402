using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    /// <summary>
    /// Follow path
    /// </summary>
    public class FollowPath : MonoBehaviour
    {
        /// <summary>
        /// Delegate of finish follow path callback
        /// </summary>
        public delegate void OnFinishFollowPath();

        /// <summary>
        /// Is auto play at first use
        /// </summary>
        public bool isAutoPlay;

        /// <summary>
        /// Follow target, null for this game object
        /// </summary>
        public GameObject targetObj;

        /// <summary>
        /// Path definition
        /// </summary>
        [SerializeField]
        private PathDefinition m_pathDefinition;

        /// <summary>
        /// Zero or less means loop or pingpong without limit; otherwise the run stops after this
        /// many passes.
        /// </summary>
        [SerializeField]
        private int m_maxFollowCountWhenLoopOrPingpong;

        /// <summary>
        /// Move speed
        /// </summary>
        [SerializeField]
        private float m_moveSpeed = 1f;

        /// <summary>
        /// Path point list
        /// </summary>
        private List<Vector3> m_pathPointList;

        /// <summary>
        /// Path point list from path(pathfinition)
        /// </summary>
        private List<Vector3> m_pathPointListFromPath;

        /// <summary>
        /// Elapsed time (0 ~ m_totalTimeForAllPaths) 
        /// </summary>
        private float m_elapsedTime;

        /// <summary>
        /// Total time for all paths in second => by the number of "path - 1"
        /// </summary>
        private float m_totalTimeForAllPaths;

        /// <summary>
        /// Is running
        /// </summary>
        private bool m_isRunning;

        /// <summary>
        /// Passes completed since Play, compared with m_maxFollowCountWhenLoopOrPingpong.
        /// </summary>
        private int m_followCount;

        /// <summary>
        /// Follow event when it reachs end every time
        /// </summary>
        public OnFinishFollowPath FinishFollowPathEvents { get; set; }

        /// <summary>
        /// Get path definition
        /// </summary>
        public PathDefinition PathDefinition
        {
            get { return m_pathDefinition; }
        }

        /// <summary>
        /// Unity's Start function
        /// </summary>
        private void Start()
        {
            // The points are reloaded here because this Start may run before the PathDefinition's
            // own Start, and Unity does not fix their order.
            if (m_pathDefinition != null)
            {
                m_pathDefinition.LoadPathPointList();
                m_pathPointListFromPath = m_pathDefinition.PathPointList;
            }
            Init();
            if (isAutoPlay)
            {
                Play();
            }
        }

        /// <summary>
        /// 設定移動方式
        /// </summary>
        public void SetPathDefinition(PathDefinition pathDefinition)
        {
            if (pathDefinition == null)
            {
                return;
            }

            m_pathDefinition = pathDefinition;
            // Unlike Start, the points are not reloaded here. If the definition has not loaded
            // yet, PathPointList is null and Init does nothing.
            m_pathPointListFromPath = m_pathDefinition.PathPointList;

            Init();
        }

        public void SetMoveSpeed(float inSpeed)
        {
            // Negative speeds are clamped to zero, which halts motion while the run stays active.
            if (inSpeed <= 0.0f)
            {
                inSpeed = 0.0f;
            }
            m_moveSpeed = inSpeed;
        }

        /// <summary>
        /// Init
        /// </summary>
        public void Init()
        {
            // There is no point list yet, so keep the previous state.
            if (m_pathPointListFromPath == null)
            {
                return;
            }

            if (targetObj == null)
            {
                targetObj = gameObject;
            }

            // Copy from pathdefinition
            m_pathPointList = new List<Vector3>(m_pathPointListFromPath);

            // Add or modify fix points for each type
            var type = m_pathDefinition.PathFollowType;
            // ONCE keeps the points as they are. LOOP returns to the first point. PINGPONG appends
            // the points in reverse, leaving out the last one. With A,B,C, LOOP gives A,B,C,A and
            // PINGPONG gives A,B,C,B,A.
            switch (type)
            {
                // Requires at least one point.
                case E_PATH_FOLLOW_TYPE.LOOP:
                    // Add first
                    m_pathPointList.Add(m_pathPointList[0]);

                    break;
                case E_PATH_FOLLOW_TYPE.PINGPONG:
                    // Add reverse from List<Vector3>
                    var reverseList = m_pathPointListFromPath.GetRange(0, m_pathPointListFromPath.Count - 1);
                    reverseList.Reverse();
                    m_pathPointList.AddRange(reverseList);

                    break;
            }

            // Each segment takes one time unit, which is 1/m_moveSpeed seconds. A,B,C,A has 3
            // segments, so the total is 3.
            m_totalTimeForAllPaths = m_pathPointList.Count - 1;
        }

        /// <summary>
        /// Play => control
        /// </summary>
        public void Play()
        {
            // Only the definition is checked; m_pathPointList must already have been built by
            // Init.
            if (m_pathDefinition == null)
            {
                return;
            }

            m_isRunning = true;
            m_elapsedTime = 0.0f;
            m_followCount = 0;

            if (targetObj != null)
            {
                // Snap to the first point so interpolation starts there.
                targetObj.transform.position = m_pathPointList[0];
            }
        }

        public void Pause()
        {
            m_isRunning = false;
        }

        public void Resume()
        {
            m_isRunning = true;
        }

        /// <summary>
        /// Unity's Update function
        /// </summary>
        private void Update()
        {
            if (!m_isRunning)
            {
                return;
            }

            if (m_pathDefinition == null)
            {
                return;
            }

            // Go with time
            m_elapsedTime += Time.deltaTime * m_moveSpeed;

            // Look up the path
            if (m_elapsedTime >= m_totalTimeForAllPaths)
            {
                // Counts each full pass, whatever the follow type.
                m_followCount++;

                // When reach, update event
                if (FinishFollowPathEvents != null)
                {
                    // Fires on every pass, including the last one of ONCE or of a limited loop.
                    FinishFollowPathEvents();
                }

                bool isReset = false;
                if (!m_pathDefinition.IsPathFollowOnce)
                {
                    // The overshoot carries into the next pass instead of resetting to zero: with
                    // a total of 3, an elapsed time of 3.2 becomes 0.2.
                    m_elapsedTime -= m_totalTimeForAllPaths;

                    // The run continues when there is no limit, or while fewer than the limit of
                    // passes are done.
                    isReset = m_maxFollowCountWhenLoopOrPingpong <= 0 || m_followCount < m_maxFollowCountWhenLoopOrPingpong;
                }

                if (!isReset)
                {
                    // Stops before this frame's interpolation, so the position stays where the
                    // previous frame left it.
                    m_isRunning = false;
                    return;
                }
            }

            // Elapsed time : 2.5 => 2.5 - 2 = .5 & index = 2 next = 3
            int index = (int)Mathf.Floor(m_elapsedTime);
            // Fraction within the current segment, in [0, 1).
            float weight = m_elapsedTime - index;
            int next = index + 1;

            if (targetObj != null)
            {
                targetObj.transform.position = Vector3.Lerp(m_pathPointList[index], m_pathPointList[next], weight);
            }
        }
    }
}
