/*
 * Paints every vertex of this object's mesh with one serialized colour, once, in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class SetVertexColor : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    private Color m_color;

    /// <summary>
    /// The setter only stores the colour; the mesh shows it only when SetVertColor runs again,
    /// which here happens in Awake.
    /// </summary>
    [MelriLor.Core.ExposeProperty]
    public Color Color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    void Awake()
    {
        SetVertColor();
    }

    void SetVertColor()
    {
        MeshFilter filter = gameObject.GetComponent<MeshFilter>();        
        if(filter.mesh == null)
        {
            return;
        }

        // MeshFilter.mesh gives this object its own copy of the mesh, so the shared mesh asset
        // keeps its colours.
        Mesh mesh = filter.mesh;
        Vector3[] verts = mesh.vertices;

        // One colour per vertex, since mesh.colors must be the same length as vertices.
        Color[] colors = new Color[verts.Length];

        for (int i = 0; i < verts.Length; i++)
            colors[i] = Color;

        mesh.colors = colors;
    }
}
