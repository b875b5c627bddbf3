/*
 * Serializable sound entry rows, wrapped in a list so a table loads as one object.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SAMInfo
{
    public int id;
    public string name;
    public int type; // 0bgm, 1特效
    
}
[Serializable]
public class AllSAMStruct
{
    public List<SAMInfo> items = new List<SAMInfo>();
}
