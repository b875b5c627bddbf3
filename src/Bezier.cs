/*
 * Gives the point and the tangent of a quadratic Bézier curve; t is not clamped, so values outside
 * 0 to 1 extrapolate past the ends.
 */
using UnityEngine;

//二阶贝塞尔曲线
public static class Bezier
{
    public static Vector3 GetV3Point(Vector3 start, Vector3 control, Vector3 end, float t)
    {
        // B(t) = (1-t)²·P0 + 2(1-t)t·P1 + t²·P2
        float u = 1 - t;
        // At t = 0.5 the three weights are 0.25, 0.5 and 0.25.
        return u * u * start + 2 * u * t * control + t * t * end;
    }

    //切线方向(导数)
    public static Vector3 BezierTrangent(Vector3 start, Vector3 control, Vector3 end, float t)
    {
        // B'(t) = 2(1-t)·(P1-P0) + 2t·(P2-P1)
        return 2 * (1 - t) * (control - start) + 2 * t * (end - control);
    }
}
