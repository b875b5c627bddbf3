/*
 * Drives the battle HUD. It shows the level number, an EXP fill bar, the kill count, elapsed time
 * and a set of edge arrows pointing from the player toward tracked transforms. Arrows are pooled
 * by index: trackingTrans[i] always uses arrowPool[i], and Update re-aims every arrow each frame.
 * The level and EXP bar refresh only when an OnGetEXP event reaches Execute. Kills and time are
 * pushed in from outside through UpdateKills and UpdateTime.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class BattleSceneForm : UIBase
{

    List<Transform> arrowPool = new List<Transform>();

    List<Transform> trackingTrans = new List<Transform>();

    public Transform tempalte;

    public Transform contentParent;

    public Transform topModule;

    public Text levelTxt;

    public Text secTxt;

    public Text numTxt;

    public Image fillImg;

    public float[] arrowBountry = new float[4];

    public override void Init()
    {
        base.Init();

        tempalte.gameObject.SetActive_Check(false);
        RegisterEvent(EventCode.OnGetEXP);

        var rect = topModule.transform.parent.GetComponent<RectTransform>();
        // Moves the top edge down by whichever is larger, the UI top offset or the existing inset.
        // For example, an offset of 80 with an existing offsetMax.y of -40 gives -80.
        rect.offsetMax = new Vector2(0, -Mathf.Max(GameManager.Instance.UITopOffset, Mathf.Abs(rect.offsetMax.y)));

        fillImg.fillAmount = 0;
        levelTxt.text = "1";

        // Arrow limits in a 1080-wide reference space, with [0] as the top and [1] as the bottom.
        // 1080 * Screen.height / Screen.width is integer division. For a 1080x1920 screen with
        // zero top offset this gives 960, so the top limit is 810 and the bottom limit is -910.
        arrowBountry = new float[]{
		    1080 * Screen.height / Screen.width / 2f - GameManager.Instance.UITopOffset - 150f,
		    -1080 * Screen.height / Screen.width / 2f + 50f,
		    -500f,
		    500f
		};
    }

    private void Update()
    {
        UpdateArrow();
    }

    void UpdateArrow()
    {
        for (int i = 0;i<trackingTrans.Count;i++)
        {
            Vector2 dir = trackingTrans[i].position - Player.instance.transform.position;
            dir = dir.normalized;
            var arrow = GetArrow(i);
            // Atan2 gives the direction's angle in degrees, and adding 180 turns the arrow half a
            // turn from it.
            arrow.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y,dir.x) * 180 / 3.14159f + 180);
            // Takes the nearer of the side limit and the top or bottom limit along the direction.
            // For dir (0.6, 0.8) with a top limit of 810: 500/0.6 ≈ 833 and 810/0.8 ≈ 1012, so the
            // arrow lands at about (500, 666). The bottom limit is negative and is divided by a
            // negative dir.y, so the distance stays positive.
            float dis = Mathf.Min(arrowBountry[3] / Mathf.Abs(dir.x), dir.y > 0 ? arrowBountry[0] / dir.y : arrowBountry[1] / dir.y);
            arrow.localPosition = dir * dis;
        }
    }

    public override void Execute(string eventcode, object args)
    {
        base.Execute(eventcode, args);

        UpdateInfo();
    }

    public void UpdateKills(int number)
    {
        numTxt.text = $"击杀: {number}";
    }


    public void UpdateTime(int min, int sec)
    {
        // Minutes are left out when zero or less, and seconds below 10 get a leading zero. For
        // example, (2, 5) shows 2 minutes and "05" seconds.
        secTxt.text = $"时间: " + (min <= 0 ? "" : $"{min}分") + (sec < 10 ? $"0{sec}" : $"{sec}") + "秒";
    }

    void UpdateInfo()
    {
        int currentLevel = Player.instance.Level;
        levelTxt.text = currentLevel.ToString();

        //以权重呈现
        float trueFill = Player.instance.exp / DBase.allCharLevels[currentLevel].needEXP;
        // If the bar must stay the same or shrink (for example, after a level-up resets the
        // ratio), it snaps. Otherwise it tweens up over 0.5s. DOKill first stops any running fill
        // tween so the two never fight.
        if (fillImg.fillAmount >= trueFill)
        {
            fillImg.DOKill();
            fillImg.fillAmount = trueFill;
        }
        else
        {
            fillImg.DOKill();
            fillImg.DOFillAmount(trueFill, 0.5f);
        }
    }

    Transform GetArrow(int index)
    {
        // Arrows are reused by index, and new ones are cloned from the hidden template under
        // contentParent.
        if(index < arrowPool.Count)
        {
            arrowPool[index].gameObject.SetActive(true);
            return arrowPool[index];
        }
        else
        {
            Transform arrow = Instantiate(tempalte, contentParent).transform;
            arrow.gameObject.name = $"Arrow{index}";
            arrowPool.Add(arrow);

            arrow.gameObject.SetActive(true);
            return arrow;
        }
    }

    public void AddTrackingBox(Transform box, bool isAdd)
    {
        // Adding a box twice is ignored. On removal the list indices shift, so every pooled arrow
        // is hidden. The next UpdateArrow re-activates only the first Count arrows, which stale
        // arrows past the end would otherwise not be.
        if( isAdd && !trackingTrans.Contains(box))
        {
            trackingTrans.Add(box);
        }else if(!isAdd && trackingTrans.Contains(box))
        {
            trackingTrans.Remove(box);
            foreach(Transform trn in arrowPool)
            {
                trn.gameObject.SetActive_Check(false);
            }
        }
    }


    public void OnClickSettingBtn()
    {
        Singleton<UImanager>.Instance.OpenUIForm(UIFormInfo.PauseForm);

    }

    public void OnClickHelpBtn()
    {
        // Finds the tutorial panel in the scene and shows it again.
        FindObjectOfType<InGameTutorial>().OpenWindow();
    }

}
