/*
 * On Awake, also in edit mode, instantiates the prefab that Resource selects for the current
 * quality as a child; DontSaveInEditor keeps the copy out of the saved scene.
 */
using UnityEngine;

[ExecuteInEditMode]
public class QualityBasedPrefab : MonoBehaviour
{
    public QualityBasedPrefabResource Resource;

    void Awake()
    {
        Instantiate();
    }

    public void Instantiate()
    {
        GameObject newPrefab = GameObject.Instantiate(Resource.LoadAs<GameObject>());
        newPrefab.hideFlags = HideFlags.DontSaveInEditor;
        newPrefab.transform.SetParent(this.transform, false);
    }
}
