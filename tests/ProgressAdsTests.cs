/*
 * Drives a booted game through saving, loading and backup recovery, player preferences, rewarded
 * ads, the timed ad offer, the count system and analytics. It then checks the game data and what
 * was written under Persistent. Most tests start through Play, which registers minimal prefabs for
 * the forms they open. Save slots are read back through SaveFile, and the analytics log through
 * Events and Track.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MopubNS;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class ProgressAdsTests
{
    class MenuStandIn : UIBase { }

    /// <summary>
    /// Gives a new GameObject a RectTransform and the component T, stamps it with the form id and
    /// puts it on the PopOut layer; callers then wire the child fields their form reads.
    /// </summary>
    static T Form<T>(UIFormInfo info) where T : UIBase
    {
        var f = new GameObject(info.ToString(), typeof(RectTransform)).AddComponent<T>();
        f.m_formName = info;
        f.uiLayer = UILayer.PopOut;
        return f;
    }

    /// <summary>
    /// Passes the optional preset on to TestGame.Boot together with a callback that registers
    /// builders under the resource paths UImanager loads, so any form opened during a test is built
    /// here.
    /// </summary>
    static GameManager Play(int scene, Action<GameConfigData> preset = null) => Boot(scene, preset, () =>
    {
        EngineHost.RegisterPrefab<GameObject>("Prefabs/UI/MenuForm", () => Form<MenuStandIn>(UIFormInfo.MenuForm).gameObject);
        EngineHost.RegisterPrefab<GameObject>("Prefabs/UI/WarningForm", () =>
        {
            var f = Form<WarningForm>(UIFormInfo.WarningForm);
            f.mainContent = Child<Text>(f, "Content");
            return f.gameObject;
        });
        EngineHost.RegisterPrefab<GameObject>("Prefabs/UI/ADPopOutForm", () =>
        {
            var f = Form<ADPopOutForm>(UIFormInfo.ADPopOutForm);
            f.hintImg = Child<Transform>(f, "Hint");
            // coinNumTxt sits under Main, so the coin amount stays hidden while only the hint is
            // shown, which is the first state the timed-offer test checks.
            f.mainPack = Child<Transform>(f, "Main");
            f.coinNumTxt = Child<Text>(f.mainPack, "Coin");
            return f.gameObject;
        });
    });

    static string SaveFile(string name) => Path.Combine(Persistent, name + ".json");

    /// <summary>
    /// The log holds one JSON object per line; a log that was never created means nothing was
    /// recorded and gives an empty list.
    /// </summary>
    static List<JObject> Events() => File.Exists(Path.Combine(Persistent, "ta_events.jsonl"))
        ? File.ReadAllLines(Path.Combine(Persistent, "ta_events.jsonl")).Select(JObject.Parse).ToList()
        : new List<JObject>();

    /// <summary>
    /// Returns the last track entry with this name, or null; callers index the result directly, so
    /// a missing event throws instead of failing an assertion.
    /// </summary>
    static JObject Track(string name) => Events().LastOrDefault(e => (string)e["type"] == "track" && (string)e["event"] == name);

    [Fact]
    public void NewGameSavesPlayTimeAndLoadsThroughGameManager()
    {
        var gm = Play(3);
        var free = DBase.AllRoles.Where(r => r.Value.unlock == 0).Select(r => r.Key).ToList();
        Assert.Equal(free, gm.gd.baseInfo.unlockChars);
        Assert.Equal(free[0], gm.gd.baseInfo.currentUseChar);
        Assert.False(SaveLoadManager.HasSaveFile());

        gm.gd.baseInfo.gold = 250;
        var due = DateTime.Now.AddMinutes(5);
        gm.SetDeadLine("ADEvent", due);
        gm.gd.tData.startTime = DateTime.UtcNow.AddMinutes(-30);
        // Focus is lost twice, yet totalTime lands at 30 ± 0.1, so the repeated loss must not add
        // the 30 backdated minutes a second time.
        EngineHost.SetFocus(false);
        EngineHost.SetFocus(false);
        Assert.InRange(gm.gd.baseInfo.totalTime, 29.9f, 30.1f);
        Assert.Equal(250, (int)JObject.Parse(File.ReadAllText(SaveFile("Save_Debug")))["baseInfo"]["gold"]);
        Assert.True(SaveLoadManager.HasSaveFile());

        PlayerPrefsManager.SetJoyStick(true);
        // Fresh GameData and cleared flags mimic a restart; the private LoadDataCo and FinishInit
        // coroutines are then started by reflection in that order.
        gm.gd = new GameData();
        gm.gd.Init();
        gm.isInit = gm.finishLoadProcess = false;
        gm.StartCoroutine((IEnumerator)Call(gm, "LoadDataCo"));
        gm.StartCoroutine((IEnumerator)Call(gm, "FinishInit"));
        // The backup is read once the loading thread has finished copying it.
        Assert.True(SpinWait.SpinUntil(() =>
        {
            // An IOException while the copy is still being written counts as not done yet;
            // SpinUntil gives up after 5000 ms.
            try { return gm.finishLoadProcess && File.ReadAllText(SaveFile("Save_Debug")) == File.ReadAllText(SaveFile("Save_BackUp_Debug")); }
            catch (IOException) { return false; }
        }, 5000));
        Assert.True(EngineHost.RunUntil(() => gm.isInit, 1f));
        Assert.Equal(250, gm.gd.Money);
        // PlayTime is in seconds while totalTime is in minutes, so the 30 minutes saved above read
        // back as 1800 ± 5.
        Assert.InRange(gm.gd.PlayTime, 30 * 60 - 5, 30 * 60 + 5);
        Assert.True(gm.gd.tData.JoyStickOn);
        Assert.InRange((gm.gd.baseInfo.impromptuEvents["ADEvent"].dl_TriggerTime - due).TotalSeconds, -1, 1);
    }

    [Fact]
    public void DamagedSaveStartsFromTheBackUp()
    {
        // Dev mode writes the enciphered Save slot rather than Save_Debug, as the next checks
        // show.
        MenuTests.Boot(c => c.SetDevMode());
        GameDataChanger.ChangeGold(40, "test");
        GameDataChanger.UnlockRole(2);
        GameDataChanger.SetCurrentRole(2);
        SaveLoadManager.SaveData();
        Assert.False(File.Exists(SaveFile("Save_Debug")));
        var text = File.ReadAllText(SaveFile("Save"));
        Assert.DoesNotContain("gold", text);
        Assert.Contains("\"gold\":40", EncryptDecipherTool.Decipher(text));
        // After two backups the main slot is cut to half its length, so the reboot below has to
        // fall back on the backup.
        SaveLoadManager.BackUpSaveData();
        SaveLoadManager.BackUpSaveData();
        File.WriteAllText(SaveFile("Save"), text.Substring(0, text.Length / 2));

        // keepSave reboots over the same files; gold 40 and role 2 then also reach the menu's
        // money text and portrait sprite.
        var gm = MenuTests.Boot(c => c.SetDevMode(), keepSave: true);
        Assert.Equal(40, gm.gd.Money);
        Assert.Contains(2, gm.gd.baseInfo.unlockChars);
        Assert.Equal(2, gm.gd.baseInfo.currentUseChar);
        var menu = UImanager.GetUI<MenuForm>(UIFormInfo.MenuForm);
        Assert.Equal("40", menu.moneyTxt.text);
        Assert.Equal(DBase.AllRoles[2].name, menu.protraitImg.sprite.name);

        // The main file's load, finishing after the game started from the backup, is dropped.
        GameDataChanger.ChangeGold(5, "test");
        // Writing back the intact text rules out a damaged file as the reason Money keeps the
        // in-memory 40 + 5 = 45 rather than returning to the saved 40.
        File.WriteAllText(SaveFile("Save"), text);
        SaveLoadManager.LoadData();
        Assert.Equal(45, gm.gd.Money);
    }

    [Fact]
    public void PlayerPrefsKeysKeepDefaultsAndRanges()
    {
        Play(3);
        Assert.Equal(1f, PlayerPrefsManager.GetMusicVolume());
        PlayerPrefsManager.SetSFXVolume(0.3f);
        // 1.5 is outside the accepted range, so the earlier 0.3 stays.
        PlayerPrefsManager.SetSFXVolume(1.5f);
        Assert.Equal(0.3f, PlayerPrefsManager.GetSFXVolume());

        Assert.False(PlayerPrefsManager.GetPrivacy());
        PlayerPrefsManager.SetPrivacy(true);
        Assert.True(PlayerPrefsManager.GetPrivacy());

        Assert.Equal(0, FunctionScript.GetOfflineTimeToInt());
        // A last time of two hours and one minute ago counts as 2 whole hours.
        PlayerPrefsManager.SetLastTime(DateTime.Now.AddHours(-2).AddMinutes(-1));
        Assert.Equal(2, FunctionScript.GetOfflineTimeToInt(TimeType.Hour));
        // After saving, the offline span reads 0 minutes again.
        SaveLoadManager.SaveData();
        Assert.Equal(0, FunctionScript.GetOfflineTimeToInt(TimeType.Minute));

        var culture = System.Globalization.CultureInfo.CurrentCulture;
        var day = new DateTime(2026, 3, 4, 15, 6, 7);
        // The date is written under en-US and read under de-DE and must come back equal, so its
        // stored form cannot depend on the current culture; finally restores the culture for later
        // tests.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
        PlayerPrefsManager.SetSignInDate(day);
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(day, PlayerPrefsManager.GetSignInDate()); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void WatchAdWithAdsOffRewardsAtOnce()
    {
        // Editor debug mode keeps ads off, but isShuShuActive is forced on so the click event
        // still reaches the log.
        var gm = Play(3, c => { c.SetEditorDebugMode(); c.isShuShuActive = true; });
        int rewards = 0;
        gm.WatchAD(() => rewards++, new Dictionary<string, object> { { "reason", "revive" } });
        Assert.Equal(1, rewards);
        Assert.Equal("revive", (string)Track("No9_battle_clickAD")["properties"]["reason"]);
        Assert.False(File.Exists(SaveFile("Save_Debug")));
    }

    [Fact]
    public void WatchAdWithAdsOnRewardsAfterTheVideo()
    {
        var gm = Play(3, c => c.SetMobileDebugMode());
        MopubSdk.getInstance().init(null, null);
        var bg = Get<AudioSource>(Sound.Instance, "m_bgMusic");
        int rewards = 0;
        gm.WatchAD(() => rewards++, new Dictionary<string, object> { { "reason", "box" } });
        Assert.NotNull(Track("No9_battle_clickAD"));
        // Frame by frame: the first step mutes music for the ad, and the second unmutes it with no
        // reward yet. Two more steps deliver the reward once, log the completion and user_add, and
        // write the save.
        EngineHost.Step();
        Assert.True(Sound.Instance.isAdMute);
        Assert.Equal(0f, bg.volume);
        EngineHost.Step();
        Assert.False(Sound.Instance.isAdMute);
        Assert.Equal(1f, bg.volume);
        Assert.Equal(0, rewards);
        Assert.False(File.Exists(SaveFile("Save")));
        EngineHost.Step(2);
        Assert.Equal(1, rewards);
        Assert.True(AdBase.Instance.isRewardOver);
        Assert.Equal("box", (string)Track("No9_battle_completeAD")["properties"]["reason"]);
        Assert.Contains(Events(), e => (string)e["type"] == "user_add" && (int)e["properties"]["total_ad_amount"] == 1);
        Assert.True(File.Exists(SaveFile("Save")));
        EngineHost.Step(5);
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void WatchAdWithNoVideoWarns()
    {
        var gm = Play(3, c => c.SetMobileDebugMode());
        MopubSdk.getInstance().init(null, null);
        MopubSdk.TestNoRewardedVideo = true;
        int rewards = 0;
        gm.WatchAD(() => rewards++, null);
        EngineHost.Step(5);
        var warning = UImanager.GetUI<WarningForm>(UIFormInfo.WarningForm);
        Assert.True(warning.gameObject.activeSelf);
        Assert.Equal("广告加载失败:( 请稍后再尝试一下吧", warning.mainContent.text);
        Assert.Equal(0, rewards);
    }

    [Fact]
    public void TimedAdOfferOpensInMenuAndSchedulesTheNext()
    {
        var gm = Play(1);
        int gold = gm.gd.Money;
        // The deadline has already passed, yet the form is absent after 0.5 s and present after
        // 1.1 s, so due deadlines are picked up on a tick of about one second.
        gm.SetDeadLine("ADEvent", DateTime.Now.AddSeconds(-1));
        EngineHost.RunFor(0.5f);
        Assert.Null(UImanager.GetUI<ADPopOutForm>(UIFormInfo.ADPopOutForm));
        EngineHost.RunFor(0.6f);
        var form = UImanager.GetUI<ADPopOutForm>(UIFormInfo.ADPopOutForm);
        Assert.True(gm.gd.baseInfo.isMenuPopADReady);
        Assert.False(gm.gd.baseInfo.impromptuEvents.ContainsKey("ADEvent"));
        Assert.True(form.gameObject.activeSelf && form.hintImg.gameObject.activeSelf);
        Assert.False(form.mainPack.gameObject.activeSelf);

        form.OnClickHintBtn();
        Assert.True(form.mainPack.gameObject.activeSelf);
        Assert.Equal(DBase.SValue.adGold.ToString(), form.coinNumTxt.text);
        // Accepting credits adGold at once, closes the form, clears the ready flag and sets the
        // next deadline adInterval minutes ahead, allowing 0.1 minute of drift.
        form.OnClickADBtn();
        Assert.Equal(gold + DBase.SValue.adGold, gm.gd.Money);
        Assert.False(form.gameObject.activeSelf);
        Assert.False(gm.gd.baseInfo.isMenuPopADReady);
        var next = gm.gd.baseInfo.impromptuEvents["ADEvent"].dl_TriggerTime;
        Assert.InRange((next - DateTime.Now).TotalMinutes, DBase.SValue.adInterval - 0.1, DBase.SValue.adInterval);

        gm.SetDeadLine("ADEvent", DateTime.Now.AddDays(1));
        // The form opens at once even though the deadline is a day off; refusing replaces that
        // deadline with one adInterval from now and credits nothing.
        gm.CreateAnADReward();
        Assert.True(form.gameObject.activeSelf);
        form.OnClickRefuseBtn();
        next = gm.gd.baseInfo.impromptuEvents["ADEvent"].dl_TriggerTime;
        Assert.InRange((next - DateTime.Now).TotalMinutes, DBase.SValue.adInterval - 0.1, DBase.SValue.adInterval);
        Assert.Equal(gold + DBase.SValue.adGold, gm.gd.Money);
        Assert.False(form.gameObject.activeSelf || gm.gd.baseInfo.isMenuPopADReady);
    }

    [Fact]
    public void AdOfferOutsideMenuWaitsAndCountSystemActions()
    {
        var gm = Play(3);
        gm.CreateAnADReward();
        Assert.True(gm.gd.baseInfo.isMenuPopADReady);
        Assert.Null(UImanager.GetUI<ADPopOutForm>(UIFormInfo.ADPopOutForm));

        gm.countSystem.Init();
        int calls = 0, other = 0;
        // Registering runs the action once straight away; a second registration under the same key
        // "a" is ignored, giving (1, 0).
        gm.countSystem.RegisterUpdateAction(_ => calls++, "a");
        gm.countSystem.RegisterUpdateAction(_ => other++, "a");
        Assert.Equal((1, 0), (calls, other));
        // The action then runs once a second: 2.05 s adds two calls for a total of 3, and ForceAct
        // adds a fourth at once.
        EngineHost.RunFor(2.05f);
        Assert.Equal(3, calls);
        gm.countSystem.ForceAct("a");
        Assert.Equal(4, calls);
        gm.countSystem.UnRegisterUpdateAct("a");
        gm.countSystem.ForceAct("a");
        EngineHost.RunFor(2f);
        Assert.Equal(4, calls);

        // A due deadline whose key has no timer function is removed from impromptuEvents within
        // the next tick.
        gm.SetDeadLine("Unknown_1", DateTime.Now.AddSeconds(-1));
        EngineHost.RunFor(1.1f);
        Assert.Empty(gm.gd.baseInfo.impromptuEvents);
    }

    [Fact]
    public void AnalyticsRecordsWithDynamicPropsOnlyWhenActive()
    {
        // Dev and editor-debug presets record nothing at all.
        foreach (Action<GameConfigData> off in new Action<GameConfigData>[] { c => c.SetDevMode(), c => c.SetEditorDebugMode() })
        {
            var quiet = Play(3, off);
            UserAnalyticsSystem.Event("No9_x", new Dictionary<string, object>());
            UserAnalyticsSystem.UserAdd(new Dictionary<string, object> { { "n", 1 } });
            Assert.Empty(Events());
        }
        Play(3, c => c.SetMobileDebugMode());
        Assert.NotNull(Track("No9_login"));

        var gm = Play(3, c => c.SetReleaseMode());
        Assert.NotNull(Track("No9_login"));
        Assert.Contains(Events(), e => (string)e["type"] == "user_set" && e["properties"]["last_game_start_time"] != null);
        // These values feed properties added to the events: gold 77 becomes No9_coin, and
        // totalTime 2 minutes becomes total_play_time of 120 seconds, with up to 10 more allowed.
        gm.gd.baseInfo.gold = 77;
        gm.gd.baseInfo.totalTime = 2;
        // Passing true starts timing for this event name; the next send of the same name carries
        // #duration, here about the 2 seconds run in between.
        UserAnalyticsSystem.Event("No9_battle_die", new Dictionary<string, object> { { "level", 5 } }, true);
        EngineHost.RunFor(2f);
        UserAnalyticsSystem.Event("No9_battle_die", new Dictionary<string, object> { { "level", 6 } });
        // Passing true sends user_setOnce and passing false sends user_set.
        UserAnalyticsSystem.UserSet(new Dictionary<string, object> { { "game_name", "a" } }, true);
        UserAnalyticsSystem.UserSet(new Dictionary<string, object> { { "app_version", "1" } }, false);
        var last = Track("No9_battle_die")["properties"];
        Assert.Equal(6, (int)last["level"]);
        Assert.Equal(77, (int)last["No9_coin"]);
        Assert.InRange((int)last["total_play_time"], 120, 130);
        Assert.Equal(0, (int)last["No9_challenge_level"]);
        Assert.InRange((double)last["#duration"], 1.9, 2.1);
        Assert.Contains(Events(), e => (string)e["type"] == "user_setOnce" && (string)e["properties"]["game_name"] == "a");
        Assert.Contains(Events(), e => (string)e["type"] == "user_set" && (string)e["properties"]["app_version"] == "1");
    }
}
