// Stand-in for UnityEngine.Profiler (engine not present): memory sizes worked out from what the stand-in holds.
namespace UnityEngine
{
    /// <summary>The memory profiler's size of an object.</summary>
    public static class Profiler
    {
        /// <summary>Bytes of a texture's pixels (4 a pixel) or a mesh's vertex positions and colours; 0 for any other object.</summary>
        public static int GetRuntimeMemorySize(Object o)
        {
            Texture texture = o as Texture;
            Mesh mesh = o as Mesh;
            return texture != null ? texture.width * texture.height * 4 : mesh != null ? mesh.vertices.Length * 12 + mesh.colors.Length * 16 : 0;
        }
    }
}
