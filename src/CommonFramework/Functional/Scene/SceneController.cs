using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CommonFramework
{
    /// <summary> Scene 컨트롤 </summary>
    public sealed class SceneController : GameObjectSingleton<SceneController>
    {
        /// <summary> 씬 이전 함수 </summary>
        private delegate void DoBeforeLoadScene();
        /// <summary> 씬 이후 함수 </summary>
        private delegate IEnumerator DoAfterLoadScene(int sceneIndex, string sceneName);

        /// <summary> 현재 Scene Index </summary>
        private int m_currentSceneIndex = 0;
        /// <summary> 현재 Scene Index </summary>
        public int CurrentSceneIndex => m_currentSceneIndex;

        /// <summary> Scene 로딩시 SceneIndex </summary>
        private int m_loadingSceneIndex = -1;
        /// <summary> Scene 로딩 진행률 </summary>
        private float m_sceneLoadProgress = 0f;
        /// <summary> Scene 로딩 진행률 </summary>
        public float SceneLoadProgress => m_sceneLoadProgress;

        /// <summary> Scene CS </summary>
        private BaseSceneMain m_currentSceneMain = null;
        /// <summary> Scene 로딩 완료후 SceneMain </summary>
        private BaseSceneMain m_currentLoadingSceneMain = null;
        /// <summary> 추가로 렌더링 되는 Scene의 SceneMain </summary>
        private BaseSceneMain m_additiveSceneMain = null;
        /// <summary> 추가로 렌더링 되는 Scene의 이름 </summary>
        private string m_additiveSceneName;
        /// <summary> 추가로 렌더링 되는 Scene의 이름 </summary>
        public string AdditiveSceneName => m_additiveSceneName;

        /// <summary> 로딩필요없는 씬리스트 </summary>
        private List<int> m_dontNeedLoadingSceneList;

        /// <summary> UIManagerInit 함수 </summary>
        private FuncUIManagerInit m_funcUIManagerInit = null;
        /// <summary> UIManagerClear 함수 </summary>
        private FuncUIManagerClear m_funcUIManagerClear = null;

        /// <summary> 생성자 </summary>
        public SceneController()
        {
            m_dontNeedLoadingSceneList = new List<int>();
        }

        /// <summary> SceneManager 초기화 </summary>
        /// <param name="firstSceneIndex"> 첫 Scene Index </param>
        /// <param name="loadingSceneIndex"> 다음 Scene 로딩시 Loading Scene </param>
        /// <param name="funcUIManagerInit"> UIManager Init 함수 </param>
        /// <param name="funcUIManagerClear"> UIManager Clear 함수 </param>
        /// <param name="dontNeedLoadingSceneList"> 이동해야 할 씬에 로딩 필요없는 경우 </param>
        public void InitSceneManager(
            int firstSceneIndex, 
            int loadingSceneIndex, 
            List<int> dontNeedLoadingSceneList,
            FuncUIManagerInit funcUIManagerInit,
            FuncUIManagerClear funcUIManagerClear)
        {
            m_currentSceneIndex = firstSceneIndex;
            m_loadingSceneIndex = loadingSceneIndex;
            m_funcUIManagerInit = funcUIManagerInit;
            m_funcUIManagerClear = funcUIManagerClear;

            m_dontNeedLoadingSceneList.AddRange(dontNeedLoadingSceneList);
        }

        /// <summary> 첫 씬 시작 </summary>
        public void StartScene()
        {
            StartCoroutine(AfterLoadScene(m_currentSceneIndex, null));
        }

        /// <summary> Scene 이동 </summary>
        /// <param name="sceneIndex"> SceneIndex </param>
        public void ChangeScene<T>(T sceneIndex) where T : struct
        {
            int nSceneIndex = (int)(object)sceneIndex;
            if (nSceneIndex != -1)
            {
                StartCoroutine(LoadScene(nSceneIndex, BeforeLoadScene, AfterLoadScene));
            }
            else
            {
                Debugger.Error(string.Format("Not Exist SceneIndex : {0}", sceneIndex));
            }
        }

        /// <summary> Scene 이동 </summary>
        /// <param name="sceneIndex"> SceneIndex </param>
        public void ChangeScene<T>(T sceneIndex, string bundleName, string sceneName) where T : struct
        {
            if (string.IsNullOrEmpty(bundleName) == false && string.IsNullOrEmpty(sceneName) == false)
            {
                int nSceneIndex = (int)(object)sceneIndex;
                if (nSceneIndex != -1)
                {
                    StartCoroutine(LoadSceneAsync(nSceneIndex, bundleName, sceneName, BeforeLoadScene, AfterLoadScene));
                }
                else
                {
                    Debugger.Error(string.Format("Not Exist SceneName : {0}/{1}", bundleName, sceneName));
                }
            }
            else
            {
                Debugger.Error(string.Format("Not Exist SceneName : {0}/{1}", bundleName, sceneName));
            }
        }

        /// <summary> 추가 Scene </summary>
        /// <param name="sceneIndex"> SceneIndex </param>
        public void AddScene<T>(T sceneIndex) where T : struct
        {
            int nSceneIndex = (int)(object)sceneIndex;
            if (nSceneIndex != -1)
            {
                StartCoroutine(LoadScene(nSceneIndex, BeforeAddScene, AfterAddScene, false));
            }
            else
            {
                Debugger.Error(string.Format("Not Exist SceneIndex : {0}", sceneIndex));
            }
        }

        /// <summary> 추가 Scene </summary>
        public void AddScene(string bundleName, string additiveSceneName)
        {
            if (string.IsNullOrEmpty(additiveSceneName) == false)
            {
                StartCoroutine(LoadSceneAsync(-1, bundleName, additiveSceneName, BeforeAddScene, AfterAddScene, false));
            }
            else
            {
                Debugger.Error("Additive Scene Name is Empty");
            }
        }

        /// <summary> Scene Load 실행 </summary>
        private IEnumerator LoadScene(int sceneIndex, DoBeforeLoadScene beforeLoadScene, DoAfterLoadScene afterLoadScene, bool isSingleScene = true)
        {
            beforeLoadScene();
            yield return null;

            if (isSingleScene == true)
            {   // 씬 이동할 곳이 로딩씬이 필요한 경우
                if (m_dontNeedLoadingSceneList.Contains(sceneIndex) == false)
                {
                    yield return LoadingSceneProcess();
                }
            }

            AsyncOperation asyncOperation = null;

            {   // 씬 로드
                if (isSingleScene == true)
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneIndex, LoadSceneMode.Single);
                }
                else
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneIndex, LoadSceneMode.Additive);
                }

                yield return null;
            }

            if (asyncOperation != null)
            {
                { // 진행중..
                    m_sceneLoadProgress = 0.0f;
                    while (asyncOperation.isDone == false)
                    {
                        m_sceneLoadProgress = asyncOperation.progress;
                        yield return null;
                    }

                    m_sceneLoadProgress = asyncOperation.progress;
                }

                Scene newScene = SceneManager.GetSceneByBuildIndex(sceneIndex);
                SceneManager.SetActiveScene(newScene); // Scene이 기업되기전에 다음 Scene작업을 진행. ( Empty상태라면 Instance들이 다 Empty Scene에 속해있당.. 큰일남 )

                yield return afterLoadScene(sceneIndex, newScene.name);
            }
        }

        /// <summary> Scene Load 실행 </summary>
        private IEnumerator LoadSceneAsync(int sceneIndex, string bundleName, string sceneName, DoBeforeLoadScene beforeLoadScene, DoAfterLoadScene afterLoadScene, bool isSingleScene = true)
        {
            // AssetBundle 모드가 아니면 로드할 씬이 없으므로, 현재 씬을 정리하기 전에 멈춘다
            if (GameObjectSingleton<ResourceManager>.Instance.IsAssetBundleMode == false)
            {
                Debugger.Error(string.Format("Not AssetBundle Mode : {0}/{1}", bundleName, sceneName));
                yield break;
            }

            beforeLoadScene();
            yield return null;

            if (isSingleScene == true)
            {   // 씬 이동할 곳이 로딩씬이 필요한 경우
                if (m_dontNeedLoadingSceneList.Contains(sceneIndex) == false)
                {
                    yield return LoadingSceneProcess();
                }
            }

            AsyncOperation asyncOperation = null;

            if (GameObjectSingleton<ResourceManager>.Instance.IsAssetBundleMode == true)
            {   // 씬 로드
                if (isSingleScene == true)
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
                }
                else
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                }
            }

            yield return null;

            if (asyncOperation != null)
            {
                { // 진행중..
                    m_sceneLoadProgress = 0.0f;
                    while (asyncOperation.isDone == false)
                    {
                        m_sceneLoadProgress = asyncOperation.progress;
                        yield return null;
                    }

                    m_sceneLoadProgress = asyncOperation.progress;
                }

                if (isSingleScene == true && m_currentSceneIndex == m_loadingSceneIndex)
                {
                    beforeLoadScene();
                    yield return null;
                }

                SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName)); // Scene이 기업되기전에 다음 Scene작업을 진행. ( Empty상태라면 Instance들이 다 Empty Scene에 속해있당.. 큰일남 )

                yield return afterLoadScene(sceneIndex, sceneName);
            }
        }

        /// <summary> Scene Load 실행 </summary>
        private IEnumerator LoadingSceneProcess()
        {
            AsyncOperation asyncOperation = null;
            {   // 로딩 씬 로드
                asyncOperation = SceneManager.LoadSceneAsync(m_loadingSceneIndex, LoadSceneMode.Single);

                yield return null;
            }

            if (asyncOperation != null)
            {
                { // 진행중..
                    while (asyncOperation.isDone == false)
                    {
                        yield return null;
                    }
                }

                yield return AfterLoadScene(m_loadingSceneIndex, null);
            }

            yield return null;
        }

        /// <summary> 씬 이동 전 공통 처리 </summary>
        private void BeforeLoadScene()
        {
            m_funcUIManagerClear();
            GameObjectSingleton<ObjectPoolManager>.Instance.ClearPool();

            m_currentSceneMain.ExitScene();
            m_currentSceneIndex = -1;
            m_currentSceneMain = null;
        }

        /// <summary> 씬 이동 후 공통 처리 </summary>
        private IEnumerator AfterLoadScene(int sceneIndex, string sceneName)
        {
            System.GC.Collect();

            bool hasLoadingScene = m_currentSceneIndex == m_loadingSceneIndex;

            Scene newScene;
            if (string.IsNullOrEmpty(sceneName) == true) { newScene = SceneManager.GetSceneByBuildIndex(sceneIndex); }
            else { newScene = SceneManager.GetSceneByName(sceneName); }

            Debugger.Log("[SceneController] AfterLoadScene:CurrentScene={0}", newScene.name);
            List<UnityEngine.GameObject> rootObjects = new List<UnityEngine.GameObject>();
            newScene.GetRootGameObjects(rootObjects);

            BaseSceneMain currentSceneMain = rootObjects.Find(obj => { return obj.name.Equals(FrameworkDefinition.SCENE_MAIN_GAME_OBJECT_NAME); }).GetComponent<BaseSceneMain>();

            yield return currentSceneMain.PreloadScene();

            // 모든 ShaderStripping 된 오브젝트 처리.
            {
                rootObjects.ForEach(e =>
                {
                    FrameworkDefinition.RestoreShader(e);
                });
            }

            if (hasLoadingScene == true) { BeforeLoadScene(); }
            m_currentSceneIndex = sceneIndex;
            m_currentSceneMain = currentSceneMain;

            yield return m_funcUIManagerInit();
            m_currentSceneMain.EnterScene();

            yield return null;
        }

        /// <summary> 씬 추가 전 공통 처리 </summary>
        private void BeforeAddScene()
        {
            if (m_additiveSceneMain != null)
            {
                m_additiveSceneMain.ExitScene();
                m_additiveSceneName = string.Empty;
                m_additiveSceneMain = null;
            }
        }

        /// <summary> 씬 추가 후 공통 처리 </summary>
        private IEnumerator AfterAddScene(int sceneIndex, string additiveSceneName)
        {
            m_additiveSceneName = additiveSceneName;
            Scene newScene = SceneManager.GetSceneByName(m_additiveSceneName);

            List<UnityEngine.GameObject> rootObjects = new List<UnityEngine.GameObject>();
            newScene.GetRootGameObjects(rootObjects);

            m_additiveSceneMain = rootObjects.Find(obj => { return obj.name.Equals(FrameworkDefinition.SCENE_MAIN_GAME_OBJECT_NAME); }).GetComponent<BaseSceneMain>();

            // 모든 ShaderStripping 된 오브젝트 처리.
            {
                rootObjects.ForEach(obj =>
                {
                    FrameworkDefinition.RestoreShader(obj);
                });
            }

            // 기다릴 필요 없음.
            m_additiveSceneMain.EnterScene();

            yield break;
        }

        /// <summary> 씬 이동 </summary>
        public void StartThisScene()
        {
            StartCoroutine(LoadThisScene());
        }

        /// <summary> 씬 이동 </summary>
        private IEnumerator LoadThisScene()
        {
            Scene newScene = SceneManager.GetActiveScene();

            List<UnityEngine.GameObject> rootObjects = new List<UnityEngine.GameObject>();
            newScene.GetRootGameObjects(rootObjects);

            yield return m_funcUIManagerInit();

            m_currentSceneMain = rootObjects.Find(obj => { return obj.name.Equals(FrameworkDefinition.SCENE_MAIN_GAME_OBJECT_NAME); }).GetComponent<BaseSceneMain>();
            m_currentSceneMain.EnterScene();
        }

        /// <summary> Scene 이동 : SceneTool Editor Preview용 </summary>
        /// <param name="sceneIndex"> SceneIndex </param>
        public void ChangeSceneForTool<T>(T sceneIndex, string bundleName, string sceneName) where T : struct
        {
            if (string.IsNullOrEmpty(bundleName) == false && string.IsNullOrEmpty(sceneName) == false)
            {
                int nSceneIndex = (int)(object)sceneIndex;
                if (nSceneIndex != -1)
                {
                    StartCoroutine(LoadSceneForTool(nSceneIndex, bundleName, sceneName));
                }
                else
                {
                    Debugger.Error(string.Format("Not Exist SceneName : {0}/{1}", bundleName, sceneName));
                }
            }
            else
            {
                Debugger.Error(string.Format("Not Exist SceneName : {0}/{1}", bundleName, sceneName));
            }
        }

        /// <summary> Scene Load 실행 : SceneTool Editor Preview용 </summary>
        private IEnumerator LoadSceneForTool(int sceneIndex, string bundleName, string sceneName)
        {
            // 씬 로드는 SceneTool에서 처리 후 진행. ( Bound구하기 위해서 )
            AsyncOperation asyncOperation = null;
            yield return null;

            if (asyncOperation != null)
            {
                { // 진행중..
                    m_sceneLoadProgress = 0.0f;
                    while (asyncOperation.isDone == false)
                    {
                        m_sceneLoadProgress = asyncOperation.progress;
                        yield return null;
                    }

                    m_sceneLoadProgress = asyncOperation.progress;
                }

                yield return null;

                Scene newScene = SceneManager.GetSceneByName(sceneName);
                SceneManager.SetActiveScene(newScene); // Scene이 기업되기전에 다음 Scene작업을 진행. ( Empty상태라면 Instance들이 다 Empty Scene에 속해있당.. 큰일남 )

                // SceneMain
                {
                    List<UnityEngine.GameObject> rootObjects = new List<UnityEngine.GameObject>();
                    newScene.GetRootGameObjects(rootObjects);
                    m_currentSceneMain = rootObjects.Find(obj => { return obj.name.Equals(FrameworkDefinition.SCENE_MAIN_GAME_OBJECT_NAME); }).GetComponent<BaseSceneMain>();
                    m_currentSceneMain.EnterScene();
                }
            }
        }
    }
}
