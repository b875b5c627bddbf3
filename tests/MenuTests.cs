/*
 * Boots the game into a menu scene assembled in code and drives its forms the way a player would.
 * The tests check saved data, visible widgets, music and the analytics event file. MenuScene
 * registers a builder for each UI form, and Fill gives each form child objects for its public
 * component fields. The dress actions then add the names and buttons the tests look up. Dialog and
 * Highlight step through the tutorial by pressing the mouse and clicking highlighted buttons.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ThinkingAnalytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
    /// <summary>
    /// Uses scene index 1 with the menu builder; the preset runs after debug mode and the analytics
    /// switch, so a test can override either.
    /// </summary>
    internal static GameManager Boot(Action<GameConfigData> preset = null, bool keepSave = false) =>
        TestGame.Boot(1, c =>
        {
            c.SetEditorDebugMode();
            c.isShuShuActive = true;
            preset?.Invoke(c);
        }, MenuScene, keepSave);

    /// <summary>
    /// Reads the private m_bgMusic source of the Sound singleton.
    /// </summary>
    internal static AudioSource Music => TestGame.Get<AudioSource>(Sound.Instance, "m_bgMusic");
    /// <summary>
    /// Reads the whole analytics event file as text, so tests look for event names and properties
    /// as substrings.
    /// </summary>
    static string Ta => File.ReadAllText(Path.Combine(TestGame.Persistent, ThinkingAnalyticsAPI.EventFile));
    static T UI<T>(UIFormInfo f) where T : UIBase => UImanager.GetUI<T>(f);
    /// <summary>
    /// Checks the object's own active flag only, not whether its parents are active.
    /// </summary>
    static bool On(Component c) => c.gameObject.activeSelf;

    // Gives every unset public component field a child object of that type named after the field.
    static T Fill<T>(T c) where T : Component
    {
        // Only null fields are filled, so fields a builder already set are kept, and UIBase fields
        // are skipped so no form builds another. Transform fields get the new child's own
        // transform. Components from the game's assembly are filled recursively, which gives
        // nested widgets such as the trait template their parts.
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.GetValue(c) == null && typeof(Component).IsAssignableFrom(f.FieldType) && !typeof(UIBase).IsAssignableFrom(f.FieldType))
            {
                var go = new GameObject(f.Name, typeof(RectTransform));
                go.transform.SetParent(c.transform, false);
                var v = typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : go.AddComponent(f.FieldType);
                f.SetValue(c, v.GetType().Assembly == typeof(UIBase).Assembly ? Fill(v) : v);
            }
        return c;
    }

    /// <summary>
    /// Registers a builder under Prefabs/UI/ plus the form name; dress runs after Fill so it can
    /// rename or extend the generated children.
    /// </summary>
    static void Prefab<T>(UIFormInfo info, UILayer layer = UILayer.Main, Action<T> dress = null) where T : UIBase =>
        EngineHost.RegisterPrefab<GameObject>("Prefabs/UI/" + info, () =>
        {
            var f = new GameObject(info.ToString(), typeof(RectTransform)).AddComponent<T>();
            f.m_formName = info;
            f.uiLayer = layer;
            Fill(f);
            dress?.Invoke(f);
            return f.gameObject;
        });

    /// <summary>
    /// Names the object so GameObject.Find can reach it, adds the Button that Highlight looks for,
    /// and puts it on a row at y −900.
    /// </summary>
    static Transform Btn(Transform t, string name, float x)
    {
        t.name = name;
        t.gameObject.AddComponent<Button>();
        t.localPosition = new Vector3(x, -900);
        return t;
    }

    static void MenuScene()
    {
        // Adds the warning form to the cross-scene list, so it outlives the switch to the battle
        // scene.
        foreach (var ui in Object.FindObjectsOfType<UImanager>()) ui.staticFormCrossScene.Add(UIFormInfo.WarningForm);
        Fill(new GameObject("TutorialManager").AddComponent<TutorialManager>());
        // Sets the Sound effect pool size to four.
        TestGame.Set(new GameObject("Sound").AddComponent<Sound>(), "sfxPoolSize", 4);
        Prefab<MenuForm>(UIFormInfo.MenuForm, dress: f =>
        {
            Btn(f.traitBtn, "Trait", -300); Btn(f.combatBtn, "Combat", 0); Btn(f.charBtn, "Char", 300);
        });
        // Six icons, two per setting: music uses indices 0 and 1, sound uses 2 and 3, and joystick
        // uses 4 and 5.
        Prefab<SettingForm>(UIFormInfo.SettingForm, UILayer.PopOut,
            f => f.iconSprites = Enumerable.Range(0, 6).Select(i => Resources.Load<Sprite>("Icons/setting" + i)).ToArray());
        Prefab<TraitForm>(UIFormInfo.TraitForm, dress: f =>
        {
            // The trait template gets its form as parent, a LevelUpBtn child matching the
            // Trait0/LevelUpBtn path in the tutorial test, and five point images.
            var t = f.traitTemplate;
            t.parentUI = f;
            t.levelUpBtn.name = "LevelUpBtn";
            t.levelUpBtn.gameObject.AddComponent<Button>();
            t.points = Enumerable.Range(0, 5).Select(i => TestGame.Child<Image>(t, "Point" + i)).ToArray();
        });
        Prefab<PlayerForm>(UIFormInfo.PlayerForm, dress: f => { f.charPackCg.name = "CharPack"; f.unlockCg.name = "UnlockPack"; });
        Prefab<MapChooseForm>(UIFormInfo.MapChooseForm, dress: f => TestGame.Child<Button>(f.MapTemplate.unlockPanel, "GoBtn"));
        Prefab<WarningForm>(UIFormInfo.WarningForm, UILayer.PopOut);
        Prefab<DialogForm>(UIFormInfo.DialogForm, UILayer.PopOut, f => f.activeGO = new[] { TestGame.Child<Transform>(f, "Name").gameObject });
        Prefab<BattleSceneForm>(UIFormInfo.BattleSceneForm);
        // Build index 2 gets the in-game tutorial, which tests read after the Go button loads that
        // scene.
        EngineHost.SetSceneBuilder(2, () => Fill(new GameObject("InGameTutorial").AddComponent<InGameTutorial>()));
    }

    [Fact]
    public void MenuSceneShowsGoldPortraitTabsAndMusic()
    {
        var gm = Boot();
        // A fresh save shows 0 gold, the default role's portrait, the map tab, and the highlight
        // on the combat button.
        var menu = UI<MenuForm>(UIFormInfo.MenuForm);
        Assert.True(On(menu));
        Assert.Equal("0", menu.moneyTxt.text);
        Assert.Equal("剑客", menu.protraitImg.sprite.name);
        Assert.True(On(UI<MapChooseForm>(UIFormInfo.MapChooseForm)));
        Assert.Equal(menu.combatBtn.localPosition, menu.highlight.localPosition);
        Assert.Contains("ADEvent", gm.gd.baseInfo.impromptuEvents.Keys);
        // Music starts after a couple of frames, and booting logs the login and menu page events.
        EngineHost.Step(2);
        Assert.Equal("bgm_menu", Music.clip.name);
        Assert.True(Music.isPlaying);
        foreach (var s in new[] { "active_time", "\"app_version\":\"130\"", "\"game_name\":\"Game\"", "No9_login", "No9_menu_challenge_page" }) Assert.Contains(s, Ta);

        // The gold display counts up: between 1 and 499 at 0.5 s, and exactly 500 by 1.1 s.
        GameDataChanger.ChangeGold(500, "test");
        EngineHost.RunFor(0.5f);
        Assert.InRange(int.Parse(menu.moneyTxt.text), 1, 499);
        EngineHost.RunFor(0.6f);
        Assert.Equal("500", menu.moneyTxt.text);
        // Changing the role updates the menu portrait without any time passing.
        GameDataChanger.SetCurrentRole(3);
        Assert.Equal("刺客", menu.protraitImg.sprite.name);

        // Each tab opens its form, closes the previous one, and moves the highlight onto its
        // button.
        menu.OnClickTraitBtn();
        Assert.True(On(UI<TraitForm>(UIFormInfo.TraitForm)));
        Assert.False(On(UI<MapChooseForm>(UIFormInfo.MapChooseForm)));
        Assert.Equal(menu.traitBtn.localPosition, menu.highlight.localPosition);
        menu.OnClickCharBtn();
        Assert.True(On(UI<PlayerForm>(UIFormInfo.PlayerForm)));
        Assert.False(On(UI<TraitForm>(UIFormInfo.TraitForm)));
        Assert.Equal(menu.charBtn.localPosition, menu.highlight.localPosition);
        menu.OnClickCombatBtn();
        Assert.False(On(UI<PlayerForm>(UIFormInfo.PlayerForm)));
        Assert.True(On(UI<MapChooseForm>(UIFormInfo.MapChooseForm)));
    }

    [Fact]
    public void SettingsToggleSavedAndApplied()
    {
        var gm = Boot();
        var menu = UI<MenuForm>(UIFormInfo.MenuForm);
        // Settings opens as a pop-out over the menu. In debug mode the cheat button shows. Music
        // and sound start on (icons 1 and 3) and the joystick starts off (icon 5).
        menu.OnClickSetting();
        var s = UI<SettingForm>(UIFormInfo.SettingForm);
        Assert.True(On(s) && On(menu));
        Assert.True(On(s.cheatBtn));
        Assert.Same(s.iconSprites[1], s.musicIconImg.sprite);
        Assert.Same(s.iconSprites[3], s.soundIconImg.sprite);
        Assert.Same(s.iconSprites[5], s.joystickIconImg.sprite);

        // Turning music off saves 0 to music_volume and silences both the sound manager and the
        // live source.
        s.OnclickMusicBtn();
        Assert.Equal(0f, PlayerPrefs.GetFloat("music_volume"));
        Assert.Equal(0f, Sound.Instance.MusicVolume);
        Assert.Equal(0f, Music.volume);
        Assert.Same(s.iconSprites[0], s.musicIconImg.sprite);
        s.OnclickSoundBtn();
        Assert.Equal(0f, PlayerPrefs.GetFloat("effect_volume"));
        Assert.Equal(0f, Sound.Instance.SFXVolume);
        Assert.Same(s.iconSprites[2], s.soundIconImg.sprite);
        // The click sound still plays once after a frame, at the new effect volume of zero.
        EngineHost.Step();
        var clicks = Sound.Instance.GetComponents<AudioSource>().Where(a => a.isPlaying && a.clip.name == "ui_click").ToList();
        Assert.Single(clicks);
        Assert.Equal(0f, clicks[0].volume);
        // The joystick toggle saves 1, sets the game data flag, and swaps to icon 4.
        s.OnJoyStickBtn();
        Assert.Equal(1, PlayerPrefs.GetInt("joystick"));
        Assert.True(gm.gd.tData.JoyStickOn);
        Assert.Same(s.iconSprites[4], s.joystickIconImg.sprite);

        s.OnClose();
        Assert.False(On(s));
        // Reopening re-reads the saved switches and hides the cheat button once the config
        // disallows it.
        gm.gameConfig.isCheatToolAllowed = false;
        menu.OnClickSetting();
        Assert.False(On(s.cheatBtn));
        Assert.Same(s.iconSprites[0], s.musicIconImg.sprite);
        Assert.Same(s.iconSprites[2], s.soundIconImg.sprite);
        Assert.Same(s.iconSprites[4], s.joystickIconImg.sprite);
    }

    [Fact]
    public void TraitsAreBoughtWithGoldUpToTheLastLevel()
    {
        var gm = Boot();
        UI<MenuForm>(UIFormInfo.MenuForm).OnClickTraitBtn();
        // Nine trait rows follow the trait table's order. The first costs 0 and the rest 100, with
        // five points on the first row and three on the third.
        var items = UI<TraitForm>(UIFormInfo.TraitForm).contentParent.GetComponentsInChildren<SingleTrait>();
        Assert.Equal(DBase.allTraitByType.Keys, items.Select(t => t.info.type));
        Assert.Equal(Enumerable.Repeat("100", 8).Prepend("0"), items.Select(t => t.priceTxt.text));
        Assert.Equal("trait_1", items[0].icon.sprite.name);
        Assert.Equal(("按钮_红", "按钮_灰"), (items[0].btnImg.sprite.name, items[1].btnImg.sprite.name));
        Assert.Equal(5, items[0].points.Count(On));
        Assert.Equal(3, items[2].points.Count(On));

        // Without gold, the second row raises the warning and saves no level.
        items[1].OnClickBtn();
        Assert.Equal("铜钱不足", UI<WarningForm>(UIFormInfo.WarningForm).mainContent.text);
        Assert.True(On(UI<WarningForm>(UIFormInfo.WarningForm)));
        Assert.Empty(gm.gd.baseInfo.traitLevel);

        // 1600 gold buys one level of every trait: 0 + 8 × 100 = 800 spent, leaving 800.
        GameDataChanger.ChangeGold(1600, "test");
        foreach (var t in items) t.OnClickBtn();
        Assert.Equal(800, gm.gd.Money);
        Assert.All(DBase.allTraitByType.Keys, k => Assert.Equal(1, gm.gd.baseInfo.traitLevel[k]));
        var m = gm.gd.modifier;
        // Each first level adds its bonus to the shared modifier; values are rounded to three
        // places to drop float noise.
        Assert.Equal(new[] { .05f, .1f, 1, .1f, .05f, .05f, .1f, .03f, .1f },
            new[] { m.dmgRatio, m.maxHPRatio, m.def, m.recover, m.msRatio, m.expRatio, m.coinRatio, m.cdrRatio, m.pickRangeRatio }.Select(v => (float)Math.Round(v, 3)));
        // The next price is 200, the red button stays, and the first two points show upgraded and
        // then locked.
        Assert.Equal("200", items[0].priceTxt.text);
        Assert.Equal("按钮_红", items[0].btnImg.sprite.name);
        Assert.Equal(new[] { Const.upgradedTraitCol, Const.lockedTraitCol }, items[0].points.Take(2).Select(p => p.color));
        Assert.Contains("No9_menu_unlock_trait", Ta);

        // Two more levels of the third trait spend 600 and bring def to 3, its last level, so the
        // max hint replaces the level-up button.
        items[2].OnClickBtn();
        items[2].OnClickBtn();
        Assert.Equal(200, gm.gd.Money);
        Assert.Equal(3, m.def);
        Assert.True(On(items[2].maxLvlHint));
        Assert.False(On(items[2].levelUpBtn));
        Assert.All(items[2].points.Take(3), p => Assert.Equal(Const.upgradedTraitCol, p.color));
        // Studying an already maxed trait keeps it at level 3 and leaves def unchanged.
        GameDataChanger.StudyMiji(3);
        Assert.Equal(3, gm.gd.baseInfo.traitLevel[3]);
        Assert.Equal(3, m.def);
    }

    [Fact]
    public void CharactersAreShownChosenAndUnlocked()
    {
        // Ads are switched on so the ad unlock button can appear.
        var gm = Boot(c => c.isADActive = true);
        var menu = UI<MenuForm>(UIFormInfo.MenuForm);
        menu.OnClickCharBtn();
        var pf = UI<PlayerForm>(UIFormInfo.PlayerForm);
        var chars = pf.contentParent.GetComponentsInChildren<SingleChar>();
        Assert.Equal(9, chars.Length);
        // Nine characters, three of them selectable; the first is already in use, so no action
        // button shows.
        Assert.Equal(new[] { 1, 2, 3 }, chars.Where(c => c.btn.interactable).Select(c => c.myChar));
        Assert.True(chars[0].checkImg.enabled && !On(chars[0].lockImg) && On(chars[1].lockImg));
        Assert.Equal("剑客", pf.charNameTxt.text);
        Assert.Equal(DBase.AllWeapons[1].name, pf.weaponTxt.text);
        Assert.Equal(DBase.AllRoles[1].effect, pf.effectTxt.text);
        Assert.Equal("100", pf.attriPack.healthTxt.text);
        Assert.False(On(pf.useBtn) || On(pf.unlockBtn) || On(pf.adUnlockBtn));

        // Selecting a locked character previews its stats and its price of 2000; without gold,
        // unlocking raises a warning.
        chars[1].OnClickChar();
        Assert.Equal("镖师", pf.protraitImg.sprite.name);
        Assert.Equal("120", pf.attriPack.healthTxt.text);
        Assert.Equal("+10%", pf.attriPack.coinRatioTxt.text);
        Assert.True(On(pf.unlockBtn));
        Assert.Equal("2000", pf.unlockPriceTxt.text);
        pf.OnClickUnlockBtn();
        Assert.Equal("铜钱不足", UI<WarningForm>(UIFormInfo.WarningForm).mainContent.text);
        Assert.DoesNotContain(2, gm.gd.baseInfo.unlockChars);

        // With 2500, unlocking spends 2000 and also makes the character current, moving the check
        // mark and the menu portrait.
        GameDataChanger.ChangeGold(2500, "test");
        pf.OnClickUnlockBtn();
        Assert.Equal(500, gm.gd.Money);
        Assert.Contains(2, gm.gd.baseInfo.unlockChars);
        Assert.Equal(2, gm.gd.baseInfo.currentUseChar);
        Assert.True(chars[1].checkImg.enabled && !On(chars[1].lockImg) && !chars[0].checkImg.enabled);
        Assert.Equal("镖师", menu.protraitImg.sprite.name);

        chars[2].OnClickChar();
        Assert.True(On(pf.adUnlockBtn));
        // The ad fails while the SDK isn't initialized; after init, the same click unlocks and
        // selects character 3 within a second.
        pf.OnClickAdBtn();
        EngineHost.Step(3);
        Assert.StartsWith("广告加载失败", UI<WarningForm>(UIFormInfo.WarningForm).mainContent.text);
        Assert.DoesNotContain(3, gm.gd.baseInfo.unlockChars);
        MopubNS.MopubSdk.getInstance().init(_ => { }, _ => { });
        pf.OnClickAdBtn();
        Assert.True(EngineHost.RunUntil(() => gm.gd.baseInfo.currentUseChar == 3, 1f));
        Assert.Contains(3, gm.gd.baseInfo.unlockChars);
        Assert.False(On(pf.adUnlockBtn));
        foreach (var s in new[] { "No9_battle_clickAD", "total_ad_amount", "No9_menu_unlock_role", "No9_menu_select_role" }) Assert.Contains(s, Ta);

        // Picking an unlocked but unused character shows Use, and choosing it hides the button
        // again.
        chars[0].OnClickChar();
        Assert.True(On(pf.useBtn));
        pf.OnClickChooseBtn();
        Assert.Equal(1, gm.gd.baseInfo.currentUseChar);
        Assert.False(On(pf.useBtn));
    }

    [Fact]
    public void GoButtonStartsTheBattleScene()
    {
        var gm = Boot();
        // Five maps with only the first unlocked; the cards fade and scale in over a second.
        var maps = UI<MapChooseForm>(UIFormInfo.MapChooseForm).contentParent.GetComponentsInChildren<SingleMap>();
        Assert.Equal(5, maps.Length);
        Assert.Equal(new[] { true, false, false, false, false }, maps.Select(m => On(m.unlockPanel) && !On(m.lockPanel)));
        Assert.Equal(0f, maps[4].cg.alpha);
        EngineHost.RunFor(1f);
        Assert.All(maps, m => Assert.Equal((1f, 1f), (m.cg.alpha, m.transform.localScale.x)));

        var menu = UI<MenuForm>(UIFormInfo.MenuForm);
        // An open warning is kept so the test can check it survives the scene change.
        UImanager.Instance.OpenUIForm(UIFormInfo.WarningForm, "x");
        // The battle scene loads at once, and only the battle form and the cross-scene warning
        // stay registered.
        maps[0].OnClickGoBtn();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(GameStat.Battle, gm.gameStat);
        Assert.Equal(new[] { UIFormInfo.BattleSceneForm, UIFormInfo.WarningForm }, UImanager.allUIDic.Keys.OrderBy(k => k));
        EngineHost.RunFor(4.5f);
        // After 4.5 s the menu form has been destroyed, so Unity's null check reads false.
        Assert.False(menu);
        Assert.True(UI<WarningForm>(UIFormInfo.WarningForm));
        Assert.True(On(UI<BattleSceneForm>(UIFormInfo.BattleSceneForm)));
        Assert.False(On(Object.FindObjectOfType<InGameTutorial>().mainpanel));
        // Battle music plays at full volume, and the challenge start is logged with a count of 1.
        Assert.Equal(("bgm_battle", 1f), (Music.clip.name, Music.volume));
        Assert.Contains("\"No9_total_challenge_times\":1", Ta);
        Assert.Contains("No9_menu_start_challenge", Ta);
    }

    /// <summary>
    /// Waits up to 2 s for a dialog that is still typing, seen by its hidden color tag; the first
    /// click completes the text and the second closes the form.
    /// </summary>
    static void Dialog(string content)
    {
        DialogForm d = null;
        Assert.True(EngineHost.RunUntil(() => (d = UI<DialogForm>(UIFormInfo.DialogForm)) && On(d) && d.dialog.text.Contains("<color"), 2f));
        EngineHost.PressMouse(0);
        EngineHost.Step();
        Assert.Equal(content, d.dialog.text);
        Assert.True(On(d));
        EngineHost.PressMouse(0);
        EngineHost.Step();
        Assert.False(On(d));
    }

    /// <summary>
    /// Finds the button under the path and waits until the tutorial moves it under the mask with
    /// the hand showing. It then clicks, runs the given handler, and checks the button returned to
    /// its old parent and sibling index.
    /// </summary>
    static void Highlight(string path, Action click = null)
    {
        var tm = TutorialManager.Instance;
        var btn = GameObject.Find(path)?.GetComponentInChildren<Button>() ?? throw new Exception(path);
        var parent = btn.transform.parent;
        int index = btn.transform.GetSiblingIndex();
        Assert.True(EngineHost.RunUntil(() => btn.transform.parent == tm.mask.transform, 2f));
        Assert.True(On(tm.mask) && On(tm.handAnimator));
        btn.OnPointerClick(new PointerEventData(null));
        click?.Invoke();
        Assert.Equal((parent, index), (btn.transform.parent, btn.transform.GetSiblingIndex()));
    }

    [Fact]
    public void TutorialSectionsRunOnceThroughDialogsAndHighlights()
    {
        // Tutorial mode plays section 0 on boot: a greeting dialog, then a highlight on the map's
        // Go button.
        var gm = Boot(c => c.isTutorial = true);
        var done = gm.gd.baseInfo.finishTutorials;
        var tm = TutorialManager.Instance;
        Dialog("欢迎来到九重试炼，先让我们开始一场试炼吧！");
        tm.TryExcuteTutorialStep(0, 1);
        tm.TryExcuteTutorialStep(0);
        var map = UI<MapChooseForm>(UIFormInfo.MapChooseForm).contentParent.GetComponentInChildren<SingleMap>();
        Highlight("GoBtn");
        // Section 0 is recorded once the highlight is clicked; asking for it again afterwards
        // shows no dialog.
        Assert.Equal(new[] { 0 }, done);
        Assert.False(On(tm.mask));
        tm.TryExcuteTutorialStep(0);
        tm.ExcuteTutorialSection(0);
        EngineHost.RunFor(1f);
        Assert.False(On(UI<DialogForm>(UIFormInfo.DialogForm)));

        // The battle tutorial panel pauses time after 0.7 s and enables its close button. Closing
        // resumes time and records section 10, and a later Init keeps the panel hidden.
        map.OnClickGoBtn();
        var inGame = Object.FindObjectOfType<InGameTutorial>();
        Assert.True(On(inGame.mainpanel));
        Assert.False(inGame.closeBtn.interactable);
        EngineHost.RunFor(0.7f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(inGame.closeBtn.interactable);
        inGame.OnClickClose();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { 0, 10 }, done);
        inGame.Init();
        Assert.False(On(inGame.mainpanel));

        // Back in the menu, section 1 runs: the trait tab, then a free first level of trait 1 that
        // leaves gold at 0. The character tab and two closing dialogs follow, after which the
        // section is recorded and the mask is gone.
        gm.ChangeScene(false);
        Assert.Equal(GameStat.Menu, gm.gameStat);
        var menu = UI<MenuForm>(UIFormInfo.MenuForm);
        Dialog("每次完成试炼，可以利用获得的铜钱去修炼秘籍，获得永久增强");
        Highlight("Trait", menu.OnClickTraitBtn);
        Dialog("首次修炼是免费的，让我们修炼下九转玄功吧。");
        Highlight("Trait0/LevelUpBtn", GameObject.Find("Trait0").GetComponent<SingleTrait>().OnClickBtn);
        Assert.Equal((1, 0), (gm.gd.baseInfo.traitLevel[1], gm.gd.Money));
        Highlight("Char", menu.OnClickCharBtn);
        Assert.True(On(UI<PlayerForm>(UIFormInfo.PlayerForm)));
        Dialog("这里是角色界面，随着游戏进度，您可以解锁不同角色。每个角色都各有特点");
        Dialog("修行路远，道阻且长。下面的试炼之路就由您自己去闯荡啦。");
        Assert.Equal(new[] { 0, 10, 1 }, done);
        Assert.False(On(tm.mask));
    }
}
