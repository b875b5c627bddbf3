/*
 * Settings panel that shows and toggles music, sound effects and the joystick; each toggle flips
 * the stored preference, pushes the new value to the live owner, plays a click sound and swaps its
 * icon. iconSprites pairs are music off/on at 0/1, sound off/on at 2/3, and joystick on/off at
 * 4/5, the last pair in reverse order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingForm : UIBase
{
    public Sprite[] iconSprites;
    public Transform cheatBtn;
    public Image musicIconImg;
    public Image soundIconImg;
    public Image joystickIconImg;

    protected override int openSound => 2;

    public override void OnOpen(object userData)
    {
        base.OnOpen(userData);
        ShowSettings();
    }

    private void ShowSettings()
    {
        cheatBtn.gameObject.SetActive_Check(Singleton<GameManager>.Instance.gameConfig.isCheatToolAllowed);
        // Any stored volume above zero counts as on.
        bool musicOn = PlayerPrefsManager.GetMusicVolume() > 0f;
        bool soundOn = PlayerPrefsManager.GetSFXVolume() > 0f;
        musicIconImg.sprite = musicOn ? iconSprites[1] : iconSprites[0];
        soundIconImg.sprite = soundOn ? iconSprites[3] : iconSprites[2];
        joystickIconImg.sprite = Singleton<GameManager>.Instance.gd.tData.JoyStickOn ? iconSprites[4] : iconSprites[5];
    }

    public void OnclickSoundBtn()
    {
        // Toggling yields 1 or 0, so a partial volume such as 0.5 turns off.
        bool soundOn = !(PlayerPrefsManager.GetSFXVolume() > 0f);
        PlayerPrefsManager.SetSFXVolume(soundOn ? 1f : 0f);
        Singleton<Sound>.Instance.SFXVolume = soundOn ? 1f : 0f;
        FunctionScript.PlaySAM(1);
        soundIconImg.sprite = soundOn ? iconSprites[3] : iconSprites[2];
    }

    public void OnclickMusicBtn()
    {
        bool musicOn = !(PlayerPrefsManager.GetMusicVolume() > 0f);
        PlayerPrefsManager.SetMusicVolume(musicOn ? 1f : 0f);
        Singleton<Sound>.Instance.MusicVolume = musicOn ? 1f : 0f;
        FunctionScript.PlaySAM(1);
        musicIconImg.sprite = musicOn ? iconSprites[1] : iconSprites[0];
    }

    public void OnJoyStickBtn()
    {
        // The preference and gd.tData.JoyStickOn are both written, since ShowSettings reads the
        // latter.
        bool joyStickOn = !PlayerPrefsManager.GetJoyStick();
        PlayerPrefsManager.SetJoyStick(joyStickOn);
        Singleton<GameManager>.Instance.gd.tData.JoyStickOn = joyStickOn;
        FunctionScript.PlaySAM(1);
        joystickIconImg.sprite = joyStickOn ? iconSprites[4] : iconSprites[5];
    }

    public void OnClickCheat()
    {
        OnClose();
        FindObjectOfType<UICheat>().OpenPanel();
    }
}
