/*
 * Shows a number at a world position each time the form is opened, tinted by size. Texts come from
 * a queue that starts with the template; spent texts return to it through onCollectAct, and new
 * clones are made only when it is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFloatingTextCtrl : UIBase
{

    private Queue<SingleFloatingText> txtPool = new Queue<SingleFloatingText>();
    public SingleFloatingText templateTxt;
    Dictionary<int, Color> textCols = new Dictionary<int, Color>();
    public override void Init()
    {
        base.Init();
        textCols.Add(1, Color.white);
        textCols.Add(2, AllExtension.HexToColor("#D40000"));
        textCols.Add(3, AllExtension.HexToColor("#D45C00"));
        textCols.Add(4, Color.yellow);
        textCols.Add(5, AllExtension.HexToColor("#FFEFA5"));
        txtPool.Enqueue(templateTxt);
        templateTxt.onCollectAct = CollectTxt;
        templateTxt.gameObject.SetActive_Check(false);
    }

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        // userData must be a NumberAndPosArgs.
        ShowNum((NumberAndPosArgs)userData);
    }
    void ShowNum(NumberAndPosArgs data)
    {
        var txt = GetFloatingTxt();

        // Pooled texts were deactivated by FinishAnim, so they are switched back on here.
        txt.gameObject.SetActive_Check(true);
        txt.transform.position = data.pos;
        // The number is cast to int, dropping any fraction.
        txt.mTxt.text = ((int)data.number).ToString();
        // A non-null para forces green; otherwise the color follows the size.
        txt.mTxt.color = (null == data.para) ? SetColor((int)data.number) : Color.green;
    }

    private Color SetColor(int dataNumber)
    {
        // Thresholds are exclusive: 80 gives entry 4, 26 gives entry 2, and 25 or less gives entry
        // 1.
        if (dataNumber > 100)
            return textCols[5];
        else if (dataNumber > 75)
        {
            return textCols[4];
        }
        else if (dataNumber > 50)
        {
            return textCols[3];
        }
        else if (dataNumber > 25)
        {
            return textCols[2];
        }
        return textCols[1];
    }

    private SingleFloatingText GetFloatingTxt()
    {
        if (txtPool.Count <= 0)
        {
            // Clones are wired to return themselves to the pool, as the template is in Init.
            var txtObj = GameObject.Instantiate(templateTxt.gameObject, transform);
            txtObj.gameObject.SetActive_Check(true);
            txtObj.name = "FloatingTxt";
            var floatingText = txtObj.GetComponent<SingleFloatingText>();
            floatingText.onCollectAct = CollectTxt;
            return floatingText;
        }
        else
            return txtPool.Dequeue();
    }

    private void CollectTxt(SingleFloatingText theTxt)
    {
        // The queue only grows through this and the template, so clones are reused after their
        // first collection.
        txtPool.Enqueue(theTxt);
    }
}
