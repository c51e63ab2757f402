using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CommonFramework.Tests
{
    public class Settings : DontDestroyGameObjectSingleton<Settings>
    {
    }

    public class SingletonTests : HostTest
    {
        [Fact]
        public void ClassSingleton_IsOneInstanceUntilDestroyed()
        {
            CSVParser parser = CSVParser.Instance;

            Assert.Same(parser, CSVParser.Instance);
            parser.OnDestroy();
            Assert.NotSame(parser, CSVParser.Instance);
        }

        [Fact]
        public void GameObjectSingleton_FindsTheOneElseCreatesIt()
        {
            DateTimeManager placed = new GameObject("Clock").AddComponent<DateTimeManager>();
            Assert.Same(placed, DateTimeManager.Instance);

            Object.Destroy(placed.gameObject);
            DateTimeManager created = DateTimeManager.Instance;

            Assert.NotSame(placed, created);
            Assert.Equal("DateTimeManager", created.gameObject.name);
        }

        [Fact]
        public void DontDestroySingletons_SurviveASceneLoad()
        {
            Host.AddScene("First", () => new GameObject("Keeper").AddComponent<DontDestroyGameObject>());
            Host.AddScene("Second", () => { });
            Host.LoadFirstScene();
            var sceneObject = new GameObject("SceneObject");
            Settings settings = Settings.Instance;

            SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
            Host.RunFrame();

            Assert.Equal("Second", SceneManager.GetActiveScene().name);
            Assert.True(settings);
            Assert.Same(settings, Settings.Instance);
            Assert.NotNull(GameObject.FindObjectsOfType(typeof(DontDestroyGameObject))[0]);
            Assert.False(sceneObject);
        }

        [Fact]
        public void DontDestroySingleton_LogsAnErrorWhenThereAreTwo()
        {
            new GameObject("A").AddComponent<Settings>();
            new GameObject("B").AddComponent<Settings>();

            Assert.True(Settings.Instance == null);
            Assert.Contains("Settings Class is Singleton. Must exist only One.", m_errors.ToString());
        }
    }
}
