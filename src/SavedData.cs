/*
 * Saved record: version ID, persistent progress and persistent modifier.
 */
using System;

[Serializable]
public class SavedData
{
    public string versionID;
    public BaseInfo baseInfo= new BaseInfo();
    public DataModifier modifier = new DataModifier();//常驻修改器
}
