/*
 * Warning popup: userData must be a string, which becomes the main text; openSound is overridden
 * with 7.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarningForm : UIBase
{
    public Text mainContent;

    protected override int openSound => 7;

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);

        mainContent.text = (string)userData;
    }
}
