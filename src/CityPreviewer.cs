/*
 * In edit mode and at runtime, gives each child CityBuildingLocator a stack of blocks of random
 * height when enabled, and destroys the blocks when disabled. Blocks are flagged DontSave, so they
 * are not written into the scene. Each storey's Block field records its spawned instance and also
 * stops CreateStorey from spawning a second one.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CityPreviewer : MonoBehaviour
{
    public GameObject TopTemplate = null;
    public GameObject MiddleTemplate = null;
    public GameObject BaseTemplate = null;

    void OnEnable()
    {
        CityBuildingLocator [] locators = GetComponentsInChildren<CityBuildingLocator>();

        foreach (CityBuildingLocator locator in locators)
        {
            List<CityStoreyLocator> storeys = locator.Storeys;

            // Random.Range with ints never returns its maximum. The result is then held between 2
            // and the storey count. For example, Min 3, Max 6 and 5 storeys give 3 to 5. A height
            // of 4 puts the base on storey 0, middle blocks on 1 and 2, and the top on 3. A height
            // of 2 gives a base and a top with no middle.
            int storeyHeight = Random.Range(locator.MinStoreyHeight, locator.MaxStoreyHeight);
            storeyHeight = Mathf.Clamp(storeyHeight, 2, storeys.Count);

            CreateStorey(storeys[0], BaseTemplate);

            for (int i = 1; i < storeyHeight - 1; ++i)
            {
                CreateStorey(storeys[i], MiddleTemplate);
            }

            CreateStorey(storeys[storeyHeight - 1], TopTemplate);
        }
    }

    void CreateStorey(CityStoreyLocator storey, GameObject blockTemplate)
    {
        if (blockTemplate != null && storey.Block == null)
        {
            GameObject block = GameObject.Instantiate(blockTemplate) as GameObject;
            block.transform.SetParent(storey.transform, false);
            // Puts the block before the storey's other children.
            block.transform.SetAsFirstSibling();

            Utilities.SetHideFlagsRecursively(block, HideFlags.DontSave);
            // The block takes the storey's layer, so it is drawn and culled the same way as the
            // storey.
            Utilities.SetLayerRecursively(block, storey.gameObject.layer);

            storey.Block = block;
        }
    }

    void OnDisable()
    {
        CityBuildingLocator[] locators = GetComponentsInChildren<CityBuildingLocator>();

        foreach (CityBuildingLocator locator in locators)
        {
            List<CityStoreyLocator> storeys = locator.Storeys;

            foreach (CityStoreyLocator storey in storeys)
            {
                if (storey.Block != null)
                {
                    // DestroyImmediate is used because Destroy is deferred and does not run in
                    // edit mode.
                    DestroyImmediate(storey.Block);
                }
            }
        }
    }
}
