/*
 * Toast that shows a message, sizes its panel to the text, and hides itself after a delay, then
 * runs an optional callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SEToastTool : MonoBehaviour
{
    private Text text;
    private RectTransform rectTransform;
    Coroutine timer;
    void Awake()
    {
        text=GetComponentInChildren<Text>();
        rectTransform=GetComponent<RectTransform>();
    }
    void Start()
    {  
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 显示消息
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="time">消息持续时间</param>
    /// <param name="callback">回调事件</param>
    public void Show(string msg,float time,System.Action callback )
    {
        gameObject.SetActive(true);
        // A new message replaces the pending one; stopping the old timer keeps it from closing the
        // new toast early.
        if (timer!=null)
        {
            StopCoroutine(timer);
        }
        text.text=msg;
         int wordsLen=msg.Length; //文本长度
        int col =1;  //列
        int hang=1;  //行
        // Up to ten characters fit in one row, and longer text wraps ten per row, rounded up.
        // Example: 23 characters give 3 rows, a size of 600 by 250.
        if(wordsLen>10)
        {
            hang= (wordsLen + 9) / 10;
            col=10;
        }else
        {
            // An empty message gives zero columns, which makes a 100 by 150 panel.
            col=wordsLen;
        }
       
        rectTransform.sizeDelta=new  Vector2(50* col+100,50*hang+100);
        // close runs before the callback, so the callback sees the toast already hidden.
        timer= StartCoroutine( SESDKTools.ICoroutine(time, () => {
            close();
            if(callback!=null) 
            { 
                callback();
            }
        },false));
    }
    /// <summary>
    /// Closing early cancels the timer, so the callback passed to Show never runs.
    /// </summary>
    public void close()
    {
        if (timer!=null)
        {
            StopCoroutine(timer);
        }
        gameObject.SetActive(false);
    }
}
