/*
 * Wraps PlayerPrefs string storage with an in-memory dictionary: SetValue writes to both and saves
 * at once, and GetValue reads the dictionary first and falls back to PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CommonFramework
{
    /// <summary>
    /// PlayerPrefs manager
    /// </summary>
    public class PlayerPrefsManager : ClassSingleton<PlayerPrefsManager>
    {
        // key => key, value => serialized string
        private Dictionary<string, string> m_valuesRepo;

        /// <summary>
        /// Constructor
        /// </summary>
        public PlayerPrefsManager()
        {
            m_valuesRepo = new Dictionary<string, string>();
        }

        /// <summary>
        /// Set PlayerPrefs value
        /// </summary>
        public void SetValue(string key, string value)
        {
            if (m_valuesRepo.ContainsKey(key))
            {
                m_valuesRepo[key] = value;
            }
            else
            {
                m_valuesRepo.Add(key, value);
            }

            // Save runs on every set, so the value reaches disk immediately rather than waiting
            // for application quit.
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Get Player value
        /// </summary>
        public string GetValue(string key)
        {
            string value = null;

            // A cached key is never read again from PlayerPrefs, so a later change made directly
            // through PlayerPrefs is not seen here; a key found nowhere returns null and is not
            // cached.
            if (m_valuesRepo.ContainsKey(key))
            {
                value = m_valuesRepo[key];
            }
            else if (PlayerPrefs.HasKey(key))
            {
                value = PlayerPrefs.GetString(key);
                m_valuesRepo.Add(key, value);
            }

            return value;
        }
    }
}
