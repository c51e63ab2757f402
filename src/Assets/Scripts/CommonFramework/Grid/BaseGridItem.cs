/*
 * Base for pooled grid entries; GridItemPool calls Close on each one it takes back.
 */
using UnityEngine;

namespace CommonFramework
{
    public abstract class BaseGridItem : MonoBehaviour
    {
        public abstract void Close();
    }
}
