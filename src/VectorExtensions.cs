using UnityEngine;

/// <summary>
/// Copies of vectors with some components replaced.
/// </summary>
public static class VectorExtensions
{
    /// <summary>
    /// The vector with x replaced.
    /// </summary>
    public static Vector2 SetX(this Vector2 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    /// <summary>
    /// The vector with y replaced.
    /// </summary>
    public static Vector2 SetY(this Vector2 vector, float y)
    {
        vector.y = y;
        return vector;
    }

    /// <summary>
    /// The vector with x replaced.
    /// </summary>
    public static Vector3 SetX(this Vector3 vector, float x)
    {
        vector.x = x;
        return vector;
    }

    /// <summary>
    /// The vector with every component set to the value.
    /// </summary>
    public static Vector3 SetAll(this Vector3 vector, float value)
    {
        vector.x = value;
        vector.y = value;
        vector.z = value;
        return vector;
    }
}
