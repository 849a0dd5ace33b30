/*
 * Holds inspector references to an effect object, a mesh object and a material.
 */
using UnityEngine;

public class FXMasterScript : MonoBehaviour
{
    public GameObject FX01;
    public GameObject FXMesh01;
    public Material FX01Mat01;

    // Use this for initialization
    void Start()
    {

    }
}
