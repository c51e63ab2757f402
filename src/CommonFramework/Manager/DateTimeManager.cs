/*
 * Keeps the game clock. Before Init, CurrentDateTime is the system's UTC time. After Init, it is
 * the server stamp converted by GetDateTime and moved forward one second on each repeating
 * UpdateTime call, so the system clock is no longer read.
 */
using UnityEngine;
using System;

namespace CommonFramework
{
    public class DateTimeManager : GameObjectSingleton<DateTimeManager>
    {
        public DateTime CurrentDateTime
        {
            get
            {
                if (m_serverTime != -1)
                {
                    return m_currentDateTime;
                }

                return DateTime.UtcNow;
            }
        }

        private DateTime    m_currentDateTime   = DateTime.UtcNow;
        private long        m_serverTime        = -1;

        public void Init(long serverTime)
        {
            m_serverTime = serverTime;
            m_currentDateTime = FrameworkDefinition.GetDateTime(serverTime);

            InvokeRepeating("UpdateTime", 0f, 1f);
        }

        private void UpdateTime()
        {
            m_currentDateTime = m_currentDateTime.AddSeconds(1);
        }
    }
}
