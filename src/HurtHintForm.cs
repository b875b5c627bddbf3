/*
 * userData must be a boxed Color; the splash takes that color and fades to transparent over 0.3s,
 * restarting any earlier fade.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HurtHintForm : UIBase
{
    public Image splashImg;

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);

        splashImg.color = (Color)userData;
        splashImg.DOKill();
        splashImg.DOFade(0, 0.3f);
    }
}
