/*
 * Tests whether a point lies inside a triangle by checking that it sits on the inner side of each
 * edge relative to a normal. When no normal is passed, it is derived from corner order, so winding
 * does not matter. Also defines an edge holding two points and the vector between them.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Tools
{
    public static bool IsPointInsideTriangle(ref Vector3 point, ref Vector3 triangle0, ref Vector3 triangle1, ref Vector3 triangle2)
    {
        var cross = Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0);
        return IsPointInsideTriangle(ref point, ref triangle0, ref triangle1, ref triangle2, ref cross);
    }

    /// <summary>
    /// Degenerate corners give a zero cross product and return false, and a point on an edge counts
    /// as inside. For triangle (0,0,0),(1,0,0),(0,1,0) with normal (0,0,1), point (0.2,0.2,0)
    /// passes, while (1,1,0) fails the edge from corner 1 to corner 2.
    /// </summary>
    public static bool IsPointInsideTriangle(
        ref Vector3 point,
        ref Vector3 triangle0,
        ref Vector3 triangle1,
        ref Vector3 triangle2,
        ref Vector3 triangleNormal)
    {
        var triangleNormalCross = Vector3.Cross(triangle1 - triangle0, triangle2 - triangle0);
        if(triangleNormalCross == Vector3.zero)
        {
            return false;
        }

        var e01 = triangle0 - point;
        var e12 = triangle1 - point;
        var e20 = triangle2 - point;

        if (Vector3.Dot(Vector3.Cross(e01, e12), triangleNormal) < 0)
            return false;

        if (Vector3.Dot(Vector3.Cross(e12, e20), triangleNormal) < 0)
            return false;

        if (Vector3.Dot(Vector3.Cross(e20, e01), triangleNormal) < 0)
            return false;
        return true;
    }
}

public class Edge
{
	public int index;
	public Point point0;
	public Point point1;
    public Vector3 line;

    /// <summary>
    /// line is point1's position minus point0's, captured once here; index is left at 0.
    /// </summary>
    public Edge(Point point0, Point point1)
    {
        this.point0 = point0;
        this.point1 = point1;

        this.line = point1.position - point0.position;
    }
}
