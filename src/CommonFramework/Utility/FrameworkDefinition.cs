/*
 * Shared helpers: resetting transforms and UI rects under a new parent, spawning prefabs at a
 * fixed far point, turning millisecond stamps into DateTime, spotting resource names by token, and
 * rebinding material shaders by name.
 */
using UnityEngine;

namespace CommonFramework
{
    public static class FrameworkDefinition
    {
        /// <summary>
        /// Instantiate spawns every copy at this point with identity rotation, ignoring the
        /// prefab's stored position.
        /// </summary>
        public static Vector3 INSTANTIATE_POS = new Vector3(1000f, 1000f, 1000f);

        public const string SCENE_MAIN_GAME_OBJECT_NAME = "SceneMain";
        // Resource Token
        public const string RESOURCE_TEXTURE_TOKEN      = "_tex";
        public const string RESOURCE_THUMBNAIL_TOKEN    = "_thumb";
        public const string RESOURCE_BG_TOKEN           = "_bg";
        public const string RESOURCE_ATLAS_TOKEN        = "_atlas";
        
        /// <summary>
        /// The three local values are overwritten after SetParent, so the object sits exactly on
        /// the parent; a null parent leaves it at scene root.
        /// </summary>
        public static void ResetTransform(Transform transform, Transform parent = null)
        {
            transform.SetParent(parent);

            transform.localPosition     = Vector3.zero;
            transform.localRotation     = Quaternion.identity;
            transform.localScale        = Vector3.one;
        }

        public static void ResetUITransform(Transform transform, Transform parent = null)
        {
            transform.SetParent(parent);

            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale    = Vector3.one;

            // The object needs a RectTransform here. A zero sizeDelta makes the rect match its
            // anchors, so it fills the parent when the anchors stretch.
            transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }

        public static GameObject Instantiate(GameObject prefab)
        {
            return GameObject.Instantiate(prefab, INSTANTIATE_POS, Quaternion.identity);
        }
        
        /// <summary>
        /// Reads the stamp as milliseconds since the Unix epoch and adds 9 hours, so a stamp of 0
        /// gives 09:00 on the epoch day; the result's Kind is Unspecified.
        /// </summary>
        public static System.DateTime GetDateTime(long timeStamp)
        {
            System.DateTime dateTime = new System.DateTime(1970, 1, 1);
            dateTime = dateTime.AddMilliseconds(timeStamp);
            dateTime = dateTime.AddHours(9);

            return dateTime;
        }
        
        /// <summary>
        /// A case-sensitive substring test: "hero_thumb_01" matches through _thumb, but
        /// "hero_THUMB" does not.
        /// </summary>
        public static bool CheckTextureResourceName(string resourceName)
        {
            if (resourceName.Contains(RESOURCE_TEXTURE_TOKEN) || resourceName.Contains(RESOURCE_THUMBNAIL_TOKEN) ||
                resourceName.Contains(RESOURCE_BG_TOKEN) || resourceName.Contains(RESOURCE_ATLAS_TOKEN))
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Fetches each material's shader again by name with Shader.Find and swaps it in when
        /// found, for every renderer under obj, including inactive ones. It edits sharedMaterials,
        /// so the change applies to every object that uses those materials.
        /// </summary>
        public static void RestoreShader(GameObject obj)
        {
            if (obj != null)
            {
                Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
    
                if (renderers != null)
                {
                    for (int i = 0; i < renderers.Length; ++i)
                    {
                        Material[] materials = renderers[i].sharedMaterials;
    
                        if (materials != null)
                        {
                            for (int j = 0; j < materials.Length; ++j)
                            {
                                // not setting object
                                if (materials[j] != null && materials[j].shader != null)
                                {
                                    Shader newShader = Shader.Find(materials[j].shader.name);
    
                                    if (newShader != null)
                                    {
                                        materials[j].shader = newShader;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
