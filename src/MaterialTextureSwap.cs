using UnityEngine;

/// <summary>
/// W swaps in Texture and R restores the texture recorded by W. The change is made on the shared
/// Material, so OnDestroy puts the original back.
/// </summary>
public class MaterialTextureSwap : MonoBehaviour
{
    public Material Material;
    public Texture Texture;

    private Texture OriginalTexture;

    // Use this for initialization
    void Start()
    {
        OriginalTexture = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            // Only the first W records the original texture.
            if (OriginalTexture == null)
                OriginalTexture = Material.mainTexture;
            Material.mainTexture = Texture;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            if (OriginalTexture != null)
                Material.mainTexture = OriginalTexture;
        }


    }

    void OnDestroy()
    {
        if (OriginalTexture != null)
            Material.mainTexture = OriginalTexture;
    }
}
