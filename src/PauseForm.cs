/*
 * In-battle pause screen. Opening pauses the game under this form's reason key and logs a suspend
 * event. It then lists equipped weapons followed by passives in pooled icon frames, shows the
 * player's attributes, and sets the music, sound, joystick and cheat-button states. The toggle
 * buttons write the new state to PlayerPrefsManager and apply it at once. Closing logs a continue
 * event, unpauses and fades music. Destroying the form also unpauses, so the pause reason is
 * released on either path.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PauseForm : UIBase
{
    List<WeaponFrame> itemPool = new List<WeaponFrame>();

    public WeaponFrame weaponTemplate;

    public AttributePack attriPack;

    public Transform contentParent;

    /// <summary>
    /// Layout: 0 and 1 are music off and on, 2 and 3 are sound off and on, 4 and 5 are joystick on
    /// and off.
    /// </summary>
    public Sprite[] iconSprites;
    public Transform cheatBtn;

    public Image musicIconImg;
    public Image soundIconImg;
    public Image joystickIconImg;
    protected override int openSound => 2;

    public override void Init()
    {
        base.Init();

        weaponTemplate.parentGO.SetActive_Check(false);
    }

    WeaponFrame GetWeapon(int index)
    {
        if (index < itemPool.Count)
        {
            itemPool[index].parentGO.SetActive(true);
            return itemPool[index];
        }
        else
        {
            // WeaponFrame is a plain serializable class, so each new frame wraps a clone of the
            // template's root and looks up its child named "Icon".
            var go = Instantiate(weaponTemplate.parentGO, contentParent);
            var frame = new WeaponFrame
            {
                parentGO = go,
                iconImg = go.transform.Find("Icon").GetComponent<Image>()
            };
            go.name = $"Frame{index}";
            itemPool.Add(frame);
            go.SetActive(true);

            return frame;
        }
    }

    public override void OnOpen(object userData)
    {
        // The pause is applied before the base open runs.
        GameManager.Instance.PauseGame(true, "暂停界面");

        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_BattleSuspend);
        base.OnOpen(userData);

        ShowCurrentWeapons();

        attriPack.ShowAttri(Player.instance.info, true);

        ShowSettings();
    }

    void ShowSettings()
    {
        cheatBtn.gameObject.SetActive_Check(GameManager.Instance.gameConfig.isCheatToolAllowed);

        

        // Any volume above zero counts as on. The toggles only write 0 or 1, so a partial volume
        // such as 0.5 switches off on the first tap.
        bool isMusicOn = PlayerPrefsManager.GetMusicVolume() > 0;
        bool isSFXOn = PlayerPrefsManager.GetSFXVolume() > 0;

        musicIconImg.sprite = isMusicOn ? iconSprites[1] : iconSprites[0];
        soundIconImg.sprite = isSFXOn ? iconSprites[3] : iconSprites[2];
        joystickIconImg.sprite = gd.tData.JoyStickOn ? iconSprites[4] : iconSprites[5];
    }


    public void OnclickSoundBtn()
    {
        bool isOn = PlayerPrefsManager.GetSFXVolume() > 0;
        isOn = !isOn;
        PlayerPrefsManager.SetSFXVolume(isOn ? 1 : 0);
        Singleton<Sound>.Instance.SFXVolume = isOn ? 1 : 0;

        FunctionScript.PlaySAM(1);

        soundIconImg.sprite = isOn ? iconSprites[3] : iconSprites[2];
    }

    public void OnclickMusicBtn()
    {
        bool isOn = PlayerPrefsManager.GetMusicVolume() > 0;
        isOn = !isOn;
        PlayerPrefsManager.SetMusicVolume(isOn ? 1 : 0);
        Singleton<Sound>.Instance.MusicVolume = isOn ? 1 : 0;

        FunctionScript.PlaySAM(1);

        musicIconImg.sprite = isOn ? iconSprites[1] : iconSprites[0];
    }

    public void OnJoyStickBtn()
    {
        bool wasOn = PlayerPrefsManager.GetJoyStick();
        PlayerPrefsManager.SetJoyStick(!wasOn);
        // The flipped joystick state goes to both the saved preferences and the live game data.
        // The icon then shows the new state: it was on, so now off shows index 5.
        Singleton<GameManager>.Instance.gd.tData.JoyStickOn = !wasOn;

        FunctionScript.PlaySAM(1);

        joystickIconImg.sprite = wasOn ? iconSprites[5] : iconSprites[4];
    }

    public void OnClickCheat()
    {
        FindObjectOfType<UICheat>().OpenPanel();
    }

    public void OnClickGiveUpBtn()
    {
        // Giving up leaves the battle through ChangeScene(false) and logs a return event.
        GameManager.Instance.ChangeScene(false);
        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_BattleReturn);
    }

    void ShowCurrentWeapons(bool isAnim = true)
    {
        int i = 0;
        // Frame slots are filled in order: weapons first, then passives, sharing one running
        // index. Weapon icons use the AllWeapons entry's name; passive icons use the first entry
        // listed for that passive type.
        foreach (var key in Player.instance.equipedWeapon.Keys)
        {
            var frame = GetWeapon(i);
            frame.iconImg.sprite = ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon, DBase.AllWeapons[key].name);
            i++;
        }
        foreach (var key in Player.instance.equipedPassive.Keys)
        {
            var frame = GetWeapon(i);
            frame.iconImg.sprite =
            ResourceManager.LoadFromResource<Sprite>(LoadedResourceType.WeaponIcon, DBase.AllPassiveByType[key][0].name);
            i++;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        GameManager.Instance.PauseGame(false, "暂停界面");
    }

    public override void OnClose(object userData = null)
    {
        base.OnClose(userData);

        UserAnalyticsSystem.Event(UserAnalyticsSystem.Event_BattleContinue);
        
        GameManager.Instance.PauseGame(false, "暂停界面");

        // Music fades back in as the battle resumes.
        Singleton<Sound>.Instance.FadeMusic(true);
    }

    /// <summary>
    /// Pairs a frame's cloned root object with its icon image.
    /// </summary>
    [System.Serializable]
    public class WeaponFrame
    {
        public Image iconImg;
        public GameObject parentGO;
    }
}
