using UnityEngine;
using Xunit;

namespace CommonFramework.Tests
{
    public class Marker : MonoBehaviour
    {
        [SerializeField]
        private int m_value;

        public int Value
        {
            get { return m_value; }
        }
    }

    public class FrameworkDefinitionTests : HostTest
    {
        [Fact]
        public void ResetTransforms_PlaceUnderTheParentReset()
        {
            var parent = new GameObject("Parent");
            parent.transform.localPosition = new Vector3(1f, 2f, 3f);
            var child = new GameObject("Child");
            child.transform.localPosition = new Vector3(5f, 5f, 5f);
            child.transform.localScale = new Vector3(2f, 2f, 2f);
            RectTransform ui = new GameObject("UI").AddComponent<RectTransform>();
            ui.sizeDelta = new Vector2 { x = 100f, y = 50f };

            FrameworkDefinition.ResetTransform(child.transform, parent.transform);
            FrameworkDefinition.ResetUITransform(ui, parent.transform);

            Assert.Same(parent.transform, child.transform.parent);
            Assert.Equal(parent.transform.position, child.transform.position);
            Assert.Equal(Vector3.one, child.transform.localScale);
            Assert.Same(parent.transform, ui.parent);
            Assert.Equal(Vector2.zero, ui.sizeDelta);
        }

        [Fact]
        public void Instantiate_CopiesThePrefabWithItsFields()
        {
            GameObject prefab = Host.Prefab("Coin");
            Host.SetField(prefab.AddComponent<Marker>(), "m_value", 7);

            GameObject copy = FrameworkDefinition.Instantiate(prefab);

            Assert.Equal("Coin(Clone)", copy.name);
            Assert.Equal(FrameworkDefinition.INSTANTIATE_POS, copy.transform.position);
            Assert.Equal(7, copy.GetComponent<Marker>().Value);
            Assert.NotSame(prefab.GetComponent<Marker>(), copy.GetComponent<Marker>());
        }

        [Fact]
        public void CheckTextureResourceName_FindsTheTextureTokens()
        {
            Assert.True(FrameworkDefinition.CheckTextureResourceName("icon_tex"));
            Assert.True(FrameworkDefinition.CheckTextureResourceName("hero_thumb"));
            Assert.True(FrameworkDefinition.CheckTextureResourceName("lobby_bg"));
            Assert.True(FrameworkDefinition.CheckTextureResourceName("ui_atlas"));
            Assert.False(FrameworkDefinition.CheckTextureResourceName("Coin"));
        }

        [Fact]
        public void RestoreShader_SwapsEachMaterialShaderForTheFoundOne()
        {
            Shader standard = Host.DeclareShader("Standard");
            var stripped = new Material { shader = new Shader { name = "Standard" } };
            var unknown = new Material { shader = new Shader { name = "Custom" } };
            var body = new GameObject("Body");
            var part = new GameObject("Part");
            part.transform.SetParent(body.transform);
            part.SetActive(false);
            Host.SetField(part.AddComponent<Renderer>(), "m_materials", new[] { stripped, unknown, null });

            FrameworkDefinition.RestoreShader(body);

            Assert.Same(standard, stripped.shader);
            Assert.Equal("Custom", unknown.shader.name);
        }
    }
}
