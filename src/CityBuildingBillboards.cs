/*
 * Applies one texture to a set of billboard renderers, and also runs in edit mode. On Start it
 * registers with the parent EnvironmentManager and takes that manager's texture if one is already
 * set.
 */
using UnityEngine;

using Data;

[ExecuteInEditMode]
public class CityBuildingBillboards : MonoBehaviour {

    public MeshRenderer[] Billboards;

    public bool Initialised { get; set; }

	// Use this for initialization
	void Start () {
        var environmentManager = this.GetComponentInParent<EnvironmentManager>();
        if (environmentManager != null)
        {
            environmentManager.Billboard = this;

            if (environmentManager.BillboardTexture != null)
            {
                this.SetTexture(environmentManager.BillboardTexture);
            }
        }
    }

    public void SetTexture(Texture buildingTexture)
    {
        foreach (var billboard in Billboards)
        {
            billboard.material.mainTexture = buildingTexture;
        }
    }
}
