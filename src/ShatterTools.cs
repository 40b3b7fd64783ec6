using UnityEngine;

public static class ShatterTools
{
    /// <summary>
    /// The normal comes from the winding 0→1→2. Example: (0,0,0),(1,0,0),(0,1,0) gives (0,0,1), and
    /// (0.25,0.25,0) is inside.
    /// </summary>
    public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2)
    {
        // triangle normal
        Vector3 normal = Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0);
        
        return IsPointInsideTriangle(ref point, ref triangle0, ref triangle1, ref triangle2, ref normal);
    }
    
    public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2, ref Vector3 triangleNormal)
    {
        // first of all check tringle cross plane
        if(Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0) == Vector3.zero) return false;

        Vector3 v1 = triangle0 - point;
        Vector3 v2 = triangle1 - point;
        Vector3 v3 = triangle2 - point;

        // Points on an edge give a zero dot product and count as inside. Distance from the plane
        // is not checked.
        if(Vector3.Dot(Vector3.Cross(v1, v2), triangleNormal) < 0) return false; // if the dot prod negative then the point is outside the triangle
        if(Vector3.Dot(Vector3.Cross(v2, v3), triangleNormal) < 0) return false; // if the dot prod negative then the point is outside the triangle
        if(Vector3.Dot(Vector3.Cross(v3, v1), triangleNormal) < 0) return false; // if the dot prod negative then the point is outside the triangle

        return true;
    }
    
}
