/*
 * xUnit tests of the battle scene. Each fact calls BattleScene.Boot, drives time through
 * EngineHost (Step, RunFor, RunUntil), and asserts on the static scene objects that Boot exposes.
 * Between them the facts cover start-up from the chosen role, joystick movement and map tiles,
 * enemy waves, enemy states and pooling, contact damage with revive and exit, and the pause form.
 * Spawn places pooled enemies by hand, and most facts stop weapon or spawner coroutines first so
 * that only the objects the test placed act.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using static BattleScene;

public class BattleTests
{
    /// <summary>
    /// Unregisters itself from inside Execute; the start-up test uses it to check that a listener
    /// leaving during dispatch does not stop other listeners from being called.
    /// </summary>
    class LeavesOnEvent : MonoBase
    {
        public override void Execute(string eventcode, object args) => EventManager.RemoveEvent(eventcode, this);
    }

    /// <summary>
    /// Read on every access, so it follows whichever GameManager the current boot created.
    /// </summary>
    static GameData Gd => GameManager.Instance.gd;

    static Enemy Spawn(int id, Vector2 pos)
    {
        // The second argument is true for ids above 1100 (1101, 1102, 2001 and up) and false for
        // 1001 to 1005; the enemy is positioned before it is activated.
        var e = Spawner.GetEnemy(id, id > 1100);
        e.transform.position = pos;
        e.gameObject.SetActive(true);
        return e;
    }

    [Fact]
    public void BattleStartsFromTheRoleAndShowsTimeLevelExpAndHelp()
    {
        // Role 2 (+10% coins) with the pick-range trait bought (+10%).
        var gm = BattleScene.Boot(c => { c.SetEditorDebugMode(); c.isTutorial = true; }, progress: () =>
        {
            GameDataChanger.UnlockRole(2);
            GameDataChanger.SetCurrentRole(2);
            GameDataChanger.StudyMiji(9);
        });
        Assert.Same(Hero, Player.instance);
        Assert.Equal(2, Hero.info.id);
        Assert.Equal(120f, Hero.maxHealth);
        Assert.Equal((0.2f, 0.1f), (Gd.tData.modifer.recover, Gd.tData.modifer.coinRatio));
        // The collector scale is 1.1, that is 1 plus the +10% pick range from the trait bought
        // above.
        Assert.Equal(1.1f, Hero.expCollector.localScale.x, 3);
        Assert.Equal(new[] { 2 }, Hero.equipedWeapon.Keys.ToArray());
        Assert.Same(Hero.sRedneres[1], Hero.spriteRenderer);
        Assert.False(Hero.sRedneres[0].gameObject.activeSelf);

        Assert.True(Tutorial.mainpanel.gameObject.activeSelf);
        // Booted with the tutorial on, so its panel is open and the game is paused once the host
        // has run briefly; closing it unpauses and records tutorial 10 as finished.
        EngineHost.RunFor(0.2f);
        Assert.True(gm.isPause);
        Tutorial.OnClickClose();
        Assert.False(gm.isPause);
        Assert.Contains(10, Gd.baseInfo.finishTutorials);

        var hud = Form<BattleSceneForm>(UIFormInfo.BattleSceneForm);
        Assert.True(hud.gameObject.activeSelf);
        // After 2.05 seconds the HUD time text shows 02 seconds.
        EngineHost.RunFor(2.05f);
        Assert.Equal("时间: 02秒", hud.secTxt.text);
        // Another object's removal leaves the HUD listening; a listener may leave while the event is sent.
        EventManager.RemoveEvent(EventCode.OnGetEXP, Vfx);
        EventManager.RegisterEvent(EventCode.OnGetEXP, new GameObject("Leaves").AddComponent<LeavesOnEvent>());
        Hero.LootExp(3);
        EngineHost.RunFor(0.6f);
        // After 0.6 seconds the EXP fill is expected to read 0.6 while the level text is still 1.
        Assert.Equal(0.6f, hud.fillImg.fillAmount, 3);
        Assert.Equal("1", hud.levelTxt.text);

        // The help button opens the tutorial again and pauses the game.
        hud.OnClickHelpBtn();
        EngineHost.RunFor(0.2f);
        Assert.True(Tutorial.mainpanel.gameObject.activeSelf);
        Assert.True(gm.isPause);
    }

    [Fact]
    public void JoystickMovesAndFlipsThePlayerCameraFollowsTilesShiftAndRocksBreak()
    {
        // The default preset has the tutorial off; stopping weapon 1 keeps its shots out of the
        // movement checks.
        var gm = BattleScene.Boot();
        Hero.equipedWeapon[1].StopAllCo();
        // Dragging from (300, 300) to (100, 300) is purely leftward, so Horizontal is −1. After 1
        // second the player's x is about minus the move speed from GetMS.
        Stick.OnPointerDown(At(new Vector2(300, 300)));
        Stick.OnDrag(At(new Vector2(100, 300)));
        Assert.Equal(-1f, Stick.Horizontal);
        EngineHost.RunFor(1f);
        Assert.Equal(-FunctionScript.GetMS(), Hero.transform.position.x, 1);
        // Moving left gives the sprite a local scale x of +1; dragging right later flips it to −1.
        Assert.Equal(1f, Hero.spriteRenderer.transform.localScale.x);
        Assert.True(Cam.transform.position.x < -0.3f);

        // A pause freezes the player, and releasing the stick stops it as well.
        gm.PauseGame(true, "test");
        var p = Hero.transform.position;
        EngineHost.RunFor(0.5f);
        Assert.Equal(p, Hero.transform.position);
        gm.PauseGame(false, "test");
        Stick.OnDrag(At(new Vector2(500, 300)));
        EngineHost.RunFor(0.1f);
        Assert.Equal(-1f, Hero.spriteRenderer.transform.localScale.x);
        Stick.OnPointerUp(At(new Vector2(500, 300)));
        p = Hero.transform.position;
        EngineHost.RunFor(0.3f);
        Assert.Equal(p, Hero.transform.position);

        // At x 6.5 the player is past the right tiles at 5, so l1 and l2 move from −5 to 15. At
        // 16.5, r1 moves from 5 to 25. The single rock follows l1's corner to (15, −7.5).
        Hero.transform.position = new Vector3(6.5f, 0);
        EngineHost.Step();
        Assert.Equal(15f, Tiles[0].position.x);
        Assert.Equal(15f, Tiles[1].position.x);
        var rock = World.GetComponentInChildren<Rock>();
        Assert.Equal(new Vector3(15, -7.5f), rock.transform.position);
        Hero.transform.position = new Vector3(16.5f, 0);
        EngineHost.Step();
        Assert.Equal(25f, Tiles[2].position.x);
        Assert.Single(World.GetComponentsInChildren<Rock>(true));

        // Shoots projectile 1 at the rock up to 40 times until some drop appears. Each hit
        // deactivates the rock, and GetRock hands back the same pooled rock, which is then moved
        // to (16.5, 3). The drop produced this way must be a health drop.
        for (int i = 0; i < 40 && !Drops.GetComponentInChildren<PlayerCollectableDrop>(); i++)
        {
            var shot = Projectiles.GetProjectile(1);
            shot.transform.position = rock.transform.position;
            EngineHost.Step(2);
            Assert.False(rock.gameObject.activeSelf);
            Assert.False(rock.collider2D.enabled);
            Assert.Same(rock, Call(World, "GetRock"));
            rock.transform.position = new Vector3(16.5f, 3);
        }
        Assert.Equal("HealthDrop", Drops.GetComponentInChildren<PlayerCollectableDrop>().name.Replace("(Clone)", ""));
    }

    [Fact]
    public void WavesSpawnEachSecondChaseThePlayerAndChangeEveryMinute()
    {
        BattleScene.Boot();
        // A defense of 1000 keeps enemy contact from ending the run while waves spawn.
        Gd.tData.modifer.def = 1000;
        Hero.equipedWeapon[1].StopAllCo();
        EngineHost.RunFor(2.05f);
        Assert.Single(Spawner.liveEnemies);
        EngineHost.RunFor(1f);
        // After about 3 seconds there is the first enemy plus a wave of three, all of type 1001 or
        // 1002. The wave enemies stand 4.3 to 7.6 units from the axis vertically and lie within
        // 2.1 units of each other horizontally.
        Assert.Equal(4, Spawner.normalEnemies.Count);
        Assert.All(Spawner.liveEnemies, e => Assert.Contains(e.info.monsterID, new[] { 1001, 1002 }));
        var wave = Spawner.liveEnemies.Skip(1).Select(e => e.transform.position).ToList();
        Assert.All(wave, v => Assert.InRange(Mathf.Abs(v.y), 4.3f, 7.6f));
        Assert.InRange(wave.Max(v => v.x) - wave.Min(v => v.x), 0f, 2.1f);
        var first = Spawner.liveEnemies[0];
        float d = Vector2.Distance(first.transform.position, Hero.transform.position);
        EngineHost.RunFor(0.5f);
        // Chasing: within 0.5 seconds the first enemy closes more than 0.3 units on the player.
        Assert.True(Vector2.Distance(first.transform.position, Hero.transform.position) < d - 0.3f);

        // Once the minute counter reaches 1, exactly one elite is alive, and it is tracked outside
        // normalEnemies.
        Assert.True(EngineHost.RunUntil(() => Spawner.min == 1, 60f));
        var elite = Assert.Single(Spawner.liveEnemies, e => e.info.isElite == 1);
        Assert.DoesNotContain(elite, Spawner.normalEnemies);
        EngineHost.RunFor(1.05f);
        Assert.Equal("时间: 1分01秒", Form<BattleSceneForm>(UIFormInfo.BattleSceneForm).secTxt.text);
        Assert.InRange(Spawner.normalEnemies.Count, 1, 34);

        // Special spawner 2001 sends a line of 3 to 5 fliers at speed 2.5 in SpecialinLineMove.
        // After 8.1 seconds more, 9 to 15 fliers exist under the spawner, counting inactive ones.
        DBase.allSpecialSpanwer[2001].Spawn(DBase.AllSpawners[2]);
        EngineHost.Step(2);
        var line = Spawner.liveEnemies.OfType<EnemyFlyinLine>().ToList();
        Assert.InRange(line.Count, 3, 5);
        Assert.All(line, e => Assert.Equal(EnemyStat.SpecialinLineMove, e.m_Enstat));
        Assert.Equal(2.5f, line[0].rb.velocity.magnitude, 2);
        EngineHost.RunFor(8.1f);
        Assert.InRange(Spawner.GetComponentsInChildren<EnemyFlyinLine>(true).Length, 9, 15);

        // Spawner 2002 makes a ring of 12 or 16 enemies at equal distance from the player. After
        // 15.1 seconds all of them are dead and none are still listed as live.
        DBase.allSpecialSpanwer[2002].Spawn(DBase.AllSpawners[4]);
        var ring = Spawner.liveEnemies.OfType<Enemy2002>().ToList();
        Assert.Contains(ring.Count, new[] { 12, 16 });
        float r = Vector2.Distance(ring[0].transform.position, Hero.transform.position);
        Assert.All(ring, e => Assert.Equal(r, Vector2.Distance(e.transform.position, Hero.transform.position), 2));
        EngineHost.RunFor(15.1f);
        Assert.All(ring, e => Assert.Equal(EnemyStat.Die, e.m_Enstat));
        Assert.Empty(Spawner.liveEnemies.OfType<Enemy2002>());

        // Out of battle the spawner waits instead of spinning.
        GameManager.Instance.PauseGame(false, "test");
        GameManager.Instance.ChangeGameStat(GameStat.Menu);
        // The run happens on a worker thread with a 10-second wait, so a spinning spawner fails
        // the test instead of hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => EngineHost.RunFor(1.1f)).Wait(10000));
    }

    [Fact]
    public void FrozenDyingDraggedAndPooledEnemies()
    {
        BattleScene.Boot();
        Gd.tData.modifer.def = 1000;
        // Enemy 1005 at x 2.5 lies inside weapon 13's beam, which spans x 0 to 4. Freezing turns
        // it cyan, sets its animator speed to 0 and holds it in place; it then returns to Move
        // with a white tint and a dynamic body.
        var big = Spawn(1005, new Vector2(2.5f, 0));
        Hero.EquipWeapon(13);
        Assert.True(EngineHost.RunUntil(() => big.m_Enstat == EnemyStat.Freeze, 1f));
        Assert.Equal(Color.cyan, big.spriteRenderer.color);
        Assert.Equal(0f, big.m_Animator.speed);
        var at = big.transform.position;
        EngineHost.RunFor(1.5f);
        Assert.Equal(at, big.transform.position);
        Assert.True(EngineHost.RunUntil(() => big.m_Enstat == EnemyStat.Move, 1f));
        Assert.Equal(Color.white, big.spriteRenderer.color);
        Assert.Equal(RigidbodyType2D.Dynamic, big.rb.bodyType);

        Gd.tData.modifer.def = 0;
        Hero.equipedWeapon[13].StopAllCo();
        Hero.equipedWeapon[1].StopAllCo();
        // Death disables the collider and removes the enemy from liveEnemies. A second hit or a
        // freeze afterwards leaves it in Die and creates no more drops.
        big.TakeDamage(1000, 0);
        Assert.Equal(EnemyStat.Die, big.m_Enstat);
        Assert.False(big.m_Collider.enabled);
        Assert.DoesNotContain(big, Spawner.liveEnemies);
        int drops = Drops.GetComponentsInChildren<PlayerCollectableDrop>().Length;
        big.TakeDamage(1000, 0);
        big.Freeze(3);
        Assert.Equal(EnemyStat.Die, big.m_Enstat);
        Assert.Equal(drops, Drops.GetComponentsInChildren<PlayerCollectableDrop>().Length);
        // Ending the death clip deactivates the enemy and counts the kill. The next Spawn of id
        // 1005 returns this same pooled instance, reset to Move with an enabled collider and
        // health 120.
        EndDeathClip(big);
        Assert.False(big.gameObject.activeSelf);
        Assert.Equal("击杀: 1", Form<BattleSceneForm>(UIFormInfo.BattleSceneForm).numTxt.text);
        Assert.Same(big, Spawn(1005, new Vector2(0, 3)));
        Assert.Equal(EnemyStat.Move, big.m_Enstat);
        Assert.True(big.m_Collider.enabled);
        Assert.Equal(120f, big.health);

        // Killing elite 1101 leaves a loot box at its position.
        var elite = Spawn(1101, new Vector2(-2, -3));
        elite.TakeDamage(1000, 0);
        var box = Drops.GetComponentInChildren<LootBox>();
        Assert.Equal((Vector2)elite.transform.position, (Vector2)box.transform.position);

        // Enemies placed on the drag colliders: the plain 1001 is pooled away, elite 1102 is
        // pushed more than 1 unit off the collider, and ring enemy 2002 stays active. The 40 kills
        // of 1002 must leave 20 to 39 drops of value 2.
        var small = Spawn(1001, Hero.dragColliders[0].position);
        var elite2 = Spawn(1102, Hero.dragColliders[2].position);
        var ring = Spawn(2002, Hero.dragColliders[1].position);
        for (int i = 0; i < 40; i++) Spawn(1002, new Vector2(2.5f, 3)).TakeDamage(1000, 0);
        EngineHost.Step(2);
        Assert.InRange(Drops.GetComponentsInChildren<PlayerCollectableDrop>().Count(x => x.value == 2), 20, 39);
        Assert.False(small.gameObject.activeSelf);
        Assert.DoesNotContain(small, Spawner.liveEnemies);
        Assert.True(elite2.gameObject.activeSelf);
        Assert.True(Mathf.Abs(elite2.transform.position.y - Hero.dragColliders[2].position.y) > 1f);
        Assert.True(ring.gameObject.activeSelf);
        Assert.Same(small, Spawn(1001, Vector2.zero));
    }

    [Fact]
    public void ContactDamageHealingDeathReviveAndExit()
    {
        // Ads are enabled so the fail form offers a revive. Stopping weapon 1 and the spawner
        // leaves only the enemies this test places.
        var gm = BattleScene.Boot(c => { c.SetEditorDebugMode(); c.isADActive = true; });
        Hero.equipedWeapon[1].StopAllCo();
        Spawner.StopAllCoroutines();
        Drops.SpawnEXPDrop(2, Vector2.zero);
        EngineHost.RunFor(1f);
        Assert.Equal(2f, Hero.exp);
        var brute = Spawn(1005, Vector2.zero);
        // Enemy 1005 on the player costs 12 health (100 to 88). For the next 0.4 seconds no
        // further loss occurs while the splash fades to alpha 0.
        EngineHost.Step(3);
        Assert.Equal(88f, Hero.health, 1);
        var hurt = Form<HurtHintForm>(UIFormInfo.HurtHintform);
        Assert.True(hurt.gameObject.activeSelf);
        EngineHost.RunFor(0.4f);
        Assert.Equal(88f, Hero.health, 1);
        Assert.Equal(0f, hurt.splashImg.color.a, 2);
        // After LevelUpPassive(4), contact damage lands again (88 to 77). Damage taken while
        // paused is ignored.
        Hero.LevelUpPassive(4);
        EngineHost.RunFor(0.2f);
        Assert.Equal(77f, Hero.health, 1);
        gm.PauseGame(true, "test");
        Hero.TakeDamage(50, 0);
        gm.PauseGame(false, "test");
        Assert.Equal(77f, Hero.health, 1);

        brute.transform.position = new Vector3(4, 0);
        brute.TakeDamage(1000, 0);
        EngineHost.RunFor(5f);
        // With the enemy dead, 5 seconds raise health from 77 to 79. A health drop then caps
        // health at 100, and the last floating text shows "30" in green.
        Assert.Equal(79f, Hero.health, 1);
        Drops.SpawnHealthDrop(new Vector2(1, 0));
        EngineHost.RunFor(1f);
        Assert.Equal(100f, Hero.health, 1);
        var txt = Form<UIFloatingTextCtrl>(UIFormInfo.UIFloatingTextCtrl).GetComponentsInChildren<SingleFloatingText>().Last();
        Assert.Equal(("30", Color.green), (txt.mTxt.text, txt.mTxt.color));

        var a = Spawn(1001, new Vector2(3, 3));
        var b = Spawn(1101, new Vector2(-3, 3));
        EngineHost.RunFor(0.5f);
        // Lethal damage opens the fail form, pauses the game and shows the revive button; after
        // 2.5 seconds both the ad and exit groups accept input.
        Hero.TakeDamage(1000, 0);
        var fail = Form<FailForm>(UIFormInfo.FailForm);
        Assert.True(fail.gameObject.activeSelf);
        Assert.True(gm.isPause);
        Assert.Equal(0f, Hero.health);
        Assert.True(fail.reviveBtn.gameObject.activeSelf);
        EngineHost.RunFor(2.5f);
        Assert.True(fail.adCG.interactable && fail.exitCG.interactable);
        // The first ad attempt fails with a warning and the fail form stays open. After the ad SDK
        // is initialised, a second attempt revives the player to 100 health and kills every live
        // enemy.
        fail.OnWatchAD();
        EngineHost.Step(3);
        Assert.True(fail.gameObject.activeSelf);
        Assert.StartsWith("广告加载失败", Form<WarningForm>(UIFormInfo.WarningForm).mainContent.text);
        MopubNS.MopubSdk.getInstance().init(null, null);
        fail.OnWatchAD();
        Assert.True(EngineHost.RunUntil(() => !fail.gameObject.activeSelf, 2f));
        Assert.False(gm.isPause);
        Assert.Equal((100f, 1), (Hero.health, Hero.reviveTimes));
        Assert.Equal((EnemyStat.Die, EnemyStat.Die), (a.m_Enstat, b.m_Enstat));
        Assert.Empty(Spawner.liveEnemies);
        var vfx = Object.FindObjectOfType<VFXController>();
        Assert.Equal(VFXName.ReviveVFx, vfx.vFXName);
        EngineHost.RunFor(1.6f);
        Assert.False(vfx.gameObject.activeSelf);
        // A pooled UI effect destroyed with its parent is not handed out again.
        (Vfx.vfxPrefabs_UI, Vfx.vfxPrefabs) = (Vfx.vfxPrefabs, Vfx.vfxPrefabs_UI);
        var panel = new GameObject("Panel", typeof(RectTransform));
        Vfx.CreateVFX(panel.transform, VFXName.ReviveVFx);
        EngineHost.RunFor(1.6f);
        Object.Destroy(panel);
        EngineHost.Step();
        var again = Vfx.CreateVFX(hurt.transform, VFXName.ReviveVFx);
        Assert.True(again && again.gameObject.activeInHierarchy);

        // With the minute counter at 30 the revive button is hidden; exiting returns to the menu
        // scene (build index 1), unpaused, with no player instance.
        Spawner.min = 30;
        Hero.TakeDamage(1000, 0);
        Assert.True(fail.gameObject.activeSelf);
        Assert.False(fail.reviveBtn.gameObject.activeSelf);
        fail.OnExit();
        EngineHost.Step(2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(GameStat.Menu, gm.gameStat);
        Assert.False(gm.isPause);
        Assert.Null(Player.instance);
    }

    [Fact]
    public void PauseFormListsGearTogglesSettingsResumesAndGivesUp()
    {
        // Trait 1 is studied before battle and passive 4 raised six levels; opening settings
        // pauses the game with timeScale 0.
        var gm = BattleScene.Boot(progress: () => GameDataChanger.StudyMiji(1));
        Hero.LevelUpPassive(6);
        EngineHost.RunFor(2.05f);
        Form<BattleSceneForm>(UIFormInfo.BattleSceneForm).OnClickSettingBtn();
        var pause = Form<PauseForm>(UIFormInfo.PauseForm);
        Assert.True(gm.isPause);
        Assert.Equal(0f, Time.timeScale);
        // Only images named Icon are gear icons, so the list holds one sprite name per equipped
        // item.
        var icons = pause.contentParent.GetComponentsInChildren<UnityEngine.UI.Image>().Where(x => x.name == "Icon").Select(x => x.sprite.name);
        Assert.Equal(new[] { "刀光", "轻功" }, icons);
        Assert.Equal(("100", "11", "+5%"), (pause.attriPack.healthTxt.text, pause.attriPack.spdTxt.text, pause.attriPack.dmgRatioTxt.text));
        Assert.True(pause.cheatBtn.gameObject.activeSelf);
        var p = Hero.transform.position;
        int n = Spawner.liveEnemies.Count;
        // Three seconds of paused time move neither the player nor the enemy count.
        EngineHost.RunFor(3f);
        Assert.Equal((p, n), (Hero.transform.position, Spawner.liveEnemies.Count));

        // Each toggle writes the volume or setting to PlayerPrefs and swaps the icon to the
        // matching entry of iconSprites.
        pause.OnclickMusicBtn();
        Assert.Equal((0f, pause.iconSprites[0]), (PlayerPrefsManager.GetMusicVolume(), pause.musicIconImg.sprite));
        pause.OnclickMusicBtn();
        Assert.Equal((1f, pause.iconSprites[1]), (Sound.Instance.MusicVolume, pause.musicIconImg.sprite));
        pause.OnclickSoundBtn();
        Assert.Equal((0f, 0f, pause.iconSprites[2]), (PlayerPrefsManager.GetSFXVolume(), Sound.Instance.SFXVolume, pause.soundIconImg.sprite));
        Assert.Same(pause.iconSprites[5], pause.joystickIconImg.sprite);
        pause.OnJoyStickBtn();
        Assert.True(Gd.tData.JoyStickOn && PlayerPrefsManager.GetJoyStick());
        Assert.Same(pause.iconSprites[4], pause.joystickIconImg.sprite);

        // Closing through a pointer click resumes play and restores timeScale 1.
        pause.closeBtn.OnPointerClick(new PointerEventData(null));
        Assert.False(pause.gameObject.activeSelf);
        Assert.False(gm.isPause);
        Assert.Equal(1f, Time.timeScale);
        Form<BattleSceneForm>(UIFormInfo.BattleSceneForm).OnClickSettingBtn();
        // On reopening, the content holds the template plus two entries, so the list is rebuilt
        // rather than doubled.
        Assert.Equal(2, pause.contentParent.childCount - 1);
        // Giving up returns to the menu scene, unpaused.
        pause.OnClickGiveUpBtn();
        EngineHost.Step(2);
        Assert.Equal((1, GameStat.Menu), (SceneManager.GetActiveScene().buildIndex, gm.gameStat));
        Assert.False(gm.isPause);
    }

    /// <summary>
    /// Forwards to TestGame.Call, packing the trailing arguments into one array.
    /// </summary>
    static object Call(object o, string m, params object[] a) => TestGame.Call(o, m, a);
}
