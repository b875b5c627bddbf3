/*
 * Form registry keyed by UIFormInfo and filled by UIBase.Init. Init sets up and opens every UIBase
 * already in the scene; OpenUIForm loads a missing form from resources by its name, places it on
 * its layer's canvas and opens it; Clear drops every form not listed in staticFormCrossScene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;
using System;

public class UImanager : Singleton<UImanager>
{
    public static Dictionary<UIFormInfo, UIBase> allUIDic = new Dictionary<UIFormInfo, UIBase>();
    public Dictionary<UILayer, Canvas> allCanvases;
    public List<UIFormInfo> staticFormCrossScene;

    public override void Init()
    {
        base.Init();
        foreach (var item in FindObjectsOfType<UIBase>())
        {
            item.Init();
            item.OnOpen(null);
        }
    }
    public void OpenUIForm(UIFormInfo uiName, object userdata = null)
    {
        if (!allUIDic.ContainsKey(uiName))
        {
            // Spawned under the main canvas, then moved to the canvas of the form's own uiLayer.
            var uiBase = Instantiate(ResourceManager.LoadFromResource<GameObject>(LoadedResourceType.UI, uiName.ToString()),
                allCanvases[UILayer.Main].transform).GetComponent<UIBase>();
            uiBase.transform.SetParent(allCanvases[uiBase.uiLayer].transform);
            uiBase.transform.localScale = Vector3.one;
            // Init adds the form to allUIDic, which the lookup below needs.
            uiBase.Init();
        }
        allUIDic[uiName].GetComponent<UIBase>().OnOpen(userdata);
        if (allUIDic[uiName].uiLayer == UILayer.PopOut)
            allUIDic[uiName].transform.SetAsLastSibling();
    }
    public void CloseUIForm(UIFormInfo uiName, object userdata = null)
    {
        if (allUIDic.ContainsKey(uiName))
        {
            allUIDic[uiName].GetComponent<UIBase>().OnClose(userdata);
        }
        else
        {
            Debug.Log("<color=red>" + uiName + "不在uigroup列表中</color>");
        }
    }

    public static T GetUI<T>(UIFormInfo formInfo) where T : UIBase
    {
        if (allUIDic.ContainsKey(formInfo))
        {
            // A form of another type throws InvalidCastException.
            return (T)allUIDic[formInfo];
        }
        Debug.Log("<color=cyan>" + formInfo + "并不存在</color>");
        return null;
    }


    /// <summary>
    /// 清除除了必须跨场景的UI之外的其他UI
    /// </summary>
    public void Clear()
    {
        // Destroy takes effect at the end of the frame; the entries themselves are removed below.
        foreach (var item in allUIDic)
        {
            if (!staticFormCrossScene.Contains(item.Key))
                Destroy(item.Value.gameObject);
        }
        // Keys are removed in a second pass because changing a dictionary while enumerating it
        // throws.
        var needcClearKeys = allUIDic.Keys.ToList().Except(staticFormCrossScene);
        foreach (var item in needcClearKeys)
        {
            allUIDic.Remove(item);
        }
    }
}
