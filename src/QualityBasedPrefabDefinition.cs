/*
 * Serialized data pairing an output name with high-res and low-res asset entries; it has no
 * behaviour of its own.
 */
using UnityEngine;

public class QualityBasedPrefabDefinition : MonoBehaviour
{
    [System.Serializable]
    public class MaterialResource
    {
        public AssetObject HighRes;
        public AssetObject LowRes;
    }

    public string OutputName;
    public MaterialResource[] Resources;
}
