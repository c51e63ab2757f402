using System;
using System.Collections.Generic;
using UnityEngine;

namespace CommonFramework
{
    public class TableManager : ClassSingleton<TableManager>
    {
        private Dictionary<Type, ICSVTbl> m_tblDict;
        private CSVParser m_parser;

        public TableManager()
        {
            m_tblDict = new Dictionary<Type, ICSVTbl>();
            m_parser = new CSVParser();
        }

        public void LoadTbl(Type type, string bundleName, string resourceName, bool isExistAssetBundle = true)
        {
            if (m_tblDict.ContainsKey(type) == true)
            {
                if (Application.isPlaying == true)
                {
                    Debugger.Error(string.Format("Already Loaded Table : {0}", type));
                }

                return;
            }

            TextAsset textAsset = null;
            if (isExistAssetBundle == true)
            {
                textAsset = GameObjectSingleton<ResourceManager>.Instance.GetResourceAtAssetBundle<TextAsset>(bundleName, resourceName);
            }
            else
            {
                textAsset = GameObjectSingleton<ResourceManager>.Instance.GetResource<TextAsset>(bundleName, resourceName);
            }
            if (textAsset == null)
            {
                Debugger.Error(string.Format("No have {0} CSV file", resourceName));
                return;
            }

            string csvText = textAsset.text;
            ICSVTbl tbl = Activator.CreateInstance(type) as ICSVTbl;
            Debugger.Log(string.Format("Table : {0}", resourceName));
            if (tbl == null)
            {
                Debugger.Error("tbl[{0}] is null", type);
                return;
            }
            tbl.Load(csvText, m_parser);
            m_tblDict.Add(type, tbl);
        }

        public T GetTbl<T>() where T : ICSVTbl
        {
            if (m_tblDict.ContainsKey(typeof(T)) == false)
            {
                Debugger.Error(string.Format("No Loaded Tbl : {0}", typeof(T)));
                return default(T);
            }
            else
            {
                return (T)m_tblDict[typeof(T)];
            }
        }
    }

    public interface ICSVTbl
    {
        void Load(string csvText, CSVParser parser);
    }

    public abstract class BaseTbl<T> : ICSVTbl where T : class, new()
    {
        protected Dictionary<string, T> m_dataDict;

        protected virtual void PostProcessLoad()
        {
        }
        
        public void Load(string csvText, CSVParser parser)
        {
            m_dataDict = parser.ParseCSV_2<T>(csvText);
            PostProcessLoad();
        }

        public virtual T GetData(string key)
        {
            if (m_dataDict.ContainsKey(key) == true)
            {
                return m_dataDict[key];
            }
            Debugger.Error(string.Format("No Key. Table : {0}\nKey : {1}", typeof(T).Name, key));
            return null;
        }

        public T GetData(int key)
        {
            return GetData(key.ToString());
        }

        public T GetData<ENUM>(ENUM key) where ENUM : struct
        {
            return GetData(key.ToString());
        }

        public T GetData(params object[] args)
        {
            if (args != null && 1 < args.Length)
            {
                string keyName = string.Format("{0}", args[0]);
                for (int i = 1; i < args.Length; i++)
                {
                    keyName = string.Format("{0}{1}", keyName, args[i]);
                }
                return GetData(keyName);
            }
            return null;
        }

		public List<T> GetDataList()
		{
			return new List<T> (m_dataDict.Values);
		}

		protected bool IsContainKey(string key)
		{
			return m_dataDict.ContainsKey(key);
		}
    }
}
