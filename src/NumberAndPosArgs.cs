using UnityEngine;

//飘字反馈库
public class NumberAndPosArgs
{
    public float number;
    public Vector3 pos;
    /// <summary>
    /// Any non-null value shows the number in green (healing).
    /// </summary>
    public object para;
}
