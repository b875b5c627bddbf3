/*
 * Drives a booted battle end to end. Every test first calls Start, then places still dummy
 * enemies, equips weapons or passives on Hero, advances the engine with EngineHost frame by frame
 * or for spans of game time, and checks projectiles, health, levels, offers, forms and saved data.
 * All game state is read through GameManager.Instance.gd and the static members of BattleScene.
 * Projectiles are told apart only by info.id. A new shot is found by diffing the set of
 * ProjectileBase objects between one poll and the next.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BattleScene;

public class BattleLootTests
{
    static GameData Gd => GameManager.Instance.gd;

    /// <summary>
    /// Boots with an optional config preset and an optional build step, then stops the coroutines
    /// Spawner has started by then. It also sets the test modifier def to 1000, so every test
    /// begins from that value.
    /// </summary>
    static GameManager Start(System.Action build = null, System.Action<GameConfigData> preset = null)
    {
        var gm = BattleScene.Boot(preset, build);
        Spawner.StopAllCoroutines();
        Gd.tData.modifer.def = 1000;
        return gm;
    }

    /// <summary>
    /// Passes id &gt; 1100 as the second argument to Spawner.GetEnemy, which is true for 1101 and
    /// false for 1005. MoveSpd 0 keeps the dummy where it is put. The default 1e6 health lets a
    /// test see any hit as health below 1e6 without the dummy dying.
    /// </summary>
    static Enemy Dummy(int id, Vector2 pos, float hp = 1e6f)
    {
        var e = Spawner.GetEnemy(id, id > 1100);
        e.transform.position = pos;
        e.gameObject.SetActive(true);
        e.MoveSpd = 0;
        e.health = e.maxHealth = hp;
        return e;
    }

    static List<ProjectileBase> Live(int id) =>
        Object.FindObjectsOfType<ProjectileBase>().Where(p => p.info.id == id).ToList();

    /// <summary>
    /// Steps one frame at a time until the given seconds of game time have passed. After each step,
    /// every ProjectileBase missing from the previous frame's set is recorded with its id and the
    /// current time. The set is replaced each frame, so an object that drops out and comes back is
    /// recorded again.
    /// </summary>
    static List<(int id, float t)> Launches(float seconds)
    {
        var times = new List<(int, float)>();
        var seen = Object.FindObjectsOfType<ProjectileBase>().ToHashSet();
        for (float end = Time.time + seconds; Time.time < end;)
        {
            EngineHost.Step();
            var now = Object.FindObjectsOfType<ProjectileBase>().ToHashSet();
            times.AddRange(now.Where(p => !seen.Contains(p)).Select(p => (p.info.id, Time.time)));
            seen = now;
        }
        return times;
    }

    /// <summary>
    /// Polls once per frame for up to the given time for a projectile of this id that was absent at
    /// the previous poll, fails the test if none appears, and returns it. Shots already live before
    /// the call never count unless they drop out and reappear.
    /// </summary>
    static ProjectileBase Next(int id, float within = 3f)
    {
        var seen = Live(id);
        ProjectileBase p = null;
        Assert.True(EngineHost.RunUntil(() =>
        {
            var now = Live(id);
            p = now.FirstOrDefault(x => !seen.Contains(x));
            seen = now;
            return p != null;
        }, within));
        return p;
    }

    /// <summary>
    /// Texts of every SingleFloatingText under the floating-text form, where a hit's damage number
    /// is looked for.
    /// </summary>
    static IEnumerable<string> Numbers() => Form<UIFloatingTextCtrl>(UIFormInfo.UIFloatingTextCtrl)
        .GetComponentsInChildren<SingleFloatingText>().Select(t => t.mTxt.text);

    [Fact]
    public void WeaponsFireOnTheirCooldownAndHitForGetDmgShowingNumbers()
    {
        Start();
        // Weapon 1's coroutines are stopped, so only weapon 2 fires at the dummy.
        Hero.equipedWeapon[1].StopAllCo();
        EngineHost.RunFor(0.5f);
        // Both damage ratios are set to 0.5. The 12 to 18 range asserted below is the loss on the
        // 120-health dummy with these ratios in place.
        Gd.tData.modifer.dmgRatio = 0.5f;
        Gd.modifier.dmgRatio = 0.5f;
        var e = Dummy(1005, new Vector2(3, 0), 120);
        Hero.EquipWeapon(2);
        var shot = Next(2);
        EngineHost.RunFor(0.5f);
        // Checked 0.5 s after the shot appears.
        Assert.False(shot.gameObject.activeSelf);
        float dmg = 120 - e.health;
        Assert.InRange(dmg, 12f, 18f);
        // The shown number is the loss truncated to an int, so a loss of 14.7 must appear as "14".
        Assert.Contains(((int)dmg).ToString(), Numbers());
        var times = Launches(3f).Where(l => l.id == 2).Select(l => l.t).ToList();
        Assert.Equal(2, times.Count);
        // Precision 1 rounds both values to one decimal, so a gap of about 1.25 to 1.35 s between
        // the two launches passes.
        Assert.Equal(1.3f, times[1] - times[0], 1);
    }

    [Fact]
    public void EachWeaponClassLaunchesItsOwnKindOfShot()
    {
        Start();
        Hero.equipedWeapon[1].StopAllCo();
        // Two dummies on opposite sides of the origin. e at (2, 1) is the nearer to it (about 2.24
        // against about 2.92).
        var e = Dummy(1005, new Vector2(2, 1));
        var far = Dummy(1001, new Vector2(-2.5f, -1.5f));
        // Eight weapons are equipped at once. Their first shots are captured 0.2 s later and
        // compared again after another 0.2 s.
        foreach (var id in new[] { 3, 4, 5, 6, 7, 10, 11, 12 }) Hero.EquipWeapon(id);
        EngineHost.RunFor(0.2f);
        var line = Live(3)[0];
        var axe = Live(4)[0];
        var boomerang = (Projectile5)Live(5)[0];
        var ring = Live(6);
        var fan = Live(7);
        var ball = (Projectile11)Live(11)[0];
        // Start positions of the line, axe and boomerang shots, used for the movement checks after
        // the next 0.2 s.
        var at = new[] { line, axe, boomerang }.Select(p => p.transform.position).ToArray();
        var v = boomerang.rb.velocity;
        var pivot = Hero.transform.Find("RotateSource");
        float spin = pivot.eulerAngles.z;
        Assert.Equal(2, ring.Count);
        Assert.All(ring, p => Assert.Same(pivot, p.transform.parent));
        // ring[0] equals minus ring[1] in local space, so the two ring shots sit opposite each
        // other around RotateSource, each 0.8 from it.
        Assert.Equal(0, Vector2.Distance(ring[0].transform.localPosition, -ring[1].transform.localPosition), 2);
        Assert.Equal(0.8f, ring[0].transform.localPosition.magnitude, 2);
        Assert.Equal(4, fan.Count);
        var area = Live(10)[0].transform.position;
        // The area shot lies within |x| ≤ 2.82 and |y| ≤ 5 of the world origin.
        Assert.True(Mathf.Abs(area.x) <= 2.82f && Mathf.Abs(area.y) <= 5f);
        Assert.Equal(2, Live(12).Count);
        // Each weapon-12 shot must be within 0.6 of one of the two dummies.
        Assert.All(Live(12), p => Assert.True(new[] { e, far }.Min(x => Vector2.Distance(x.transform.position, p.transform.position)) < 0.6f));
        // Both dummies start at 1e6, so a sum under 2e6 means at least one has lost health.
        Assert.True(e.health + far.health < 2e6f);
        Assert.InRange(v.magnitude, 7.2f, 8f);
        // Vector2.Angle against e's position vector measures from the world origin. Precision 0
        // rounds to whole degrees, so the boomerang must head at e to within about half a degree.
        Assert.Equal(0f, Vector2.Angle(v, e.transform.position), 0);

        EngineHost.RunFor(0.2f);
        // The line shot moves 2 units along x in 0.2 s (10 per second), and its y stays the same
        // to three decimals.
        Assert.Equal(2f, line.transform.position.x - at[0].x, 1);
        Assert.Equal(at[0].y, line.transform.position.y, 3);
        // The axe rises more than 1 unit in these 0.2 s. The loop below checks that it later falls
        // below the player.
        Assert.True(axe.transform.position.y - at[1].y > 1f);
        // The boomerang is 0.8 slower after 0.2 s and still flies the same way, within a degree.
        Assert.Equal(v.magnitude - 0.8f, boomerang.rb.velocity.magnitude, 1);
        Assert.Equal(0f, Vector2.Angle(v, boomerang.rb.velocity), 1);
        Assert.NotEqual(spin, pivot.eulerAngles.z);
        // 57.3 is about the number of degrees per radian, so the four fan shots must point in four
        // distinct whole-degree directions from the origin.
        Assert.Equal(4, fan.Select(p => Mathf.Round(Mathf.Atan2(p.transform.position.y, p.transform.position.x) * 57.3f)).Distinct().Count());

        var dirs = new HashSet<(float, float)>();
        float axeLow = float.MaxValue;
        // Runs up to 100 frames while the ball stays active. The ball must stay inside x ±3.1 and
        // y ±5.3, and its initDir must change sign quadrant at least once. Mathf.Sign gives 1 for
        // 0, so a zero component counts as positive.
        for (int i = 0; i < 100 && ball.gameObject.activeSelf; i++)
        {
            EngineHost.Step();
            if (axe.gameObject.activeSelf) axeLow = Mathf.Min(axeLow, axe.transform.position.y);
            dirs.Add((Mathf.Sign(ball.initDir.x), Mathf.Sign(ball.initDir.y)));
            Assert.InRange(ball.transform.position.x, -3.1f, 3.1f);
            Assert.InRange(ball.transform.position.y, -5.3f, 5.3f);
        }
        Assert.True(dirs.Count >= 2);
        Assert.True(axeLow < Hero.transform.position.y);
        // Beyond an edge and already heading back, the ball keeps its way while the player moves off.
        ball = (Projectile11)Next(11);
        ball.transform.position = Hero.transform.position + new Vector3(3.5f, 0);
        ball.initDir = new Vector2(-1, 0);
        ball.MoveAlong(ball.initDir);
        Hero.transform.position += new Vector3(-1, 0);
        float x0 = ball.transform.position.x;
        EngineHost.RunFor(0.3f);
        Assert.True(ball.transform.position.x < x0 - 0.5f);

        Hero.EquipWeapon(9);
        // Weapon 9's first shot may take up to 5.1 s to appear. It circles on RotateSource2 at
        // radius 2, and 0.65 s later two SubProjectile objects exist.
        Assert.True(EngineHost.RunUntil(() => Live(9).Count == 1, 5.1f));
        var wheel = Live(9)[0].transform;
        Assert.Same(Hero.transform.Find("RotateSource2"), wheel.parent);
        Assert.Equal(2f, wheel.localPosition.magnitude, 2);
        EngineHost.RunFor(0.65f);
        Assert.Equal(2, Object.FindObjectsOfType<SubProjectile>().Length);
    }

    [Fact]
    public void ShotsKeepTheirPierceDurationAndSpeed()
    {
        Start();
        Gd.tData.modifer.projectileDurRatio = 1f;
        Gd.tData.modifer.rangeRatio = 0.1f;
        // Two dummies sit 0.3 to the right of the player, one 0.4 above and one 0.4 below, so a
        // single slash can be checked against both.
        var a = Dummy(1005, Hero.transform.position + new Vector3(0.3f, 0.4f));
        var b = Dummy(1005, Hero.transform.position + new Vector3(0.3f, -0.4f));
        var slash = Next(1);
        float born = Time.time;
        // With projectileDurRatio 1 and rangeRatio 0.1 the slash scale is 1.1 on both axes. The
        // scale is compared as an absolute value rounded to three decimals, so a mirrored sign
        // still passes.
        Assert.Equal(new[] { 1.1f, 1.1f }, new[] { slash.transform.localScale.x, slash.transform.localScale.y }.Select(v => (float)System.Math.Round(Mathf.Abs(v), 3)));
        Assert.True(EngineHost.RunUntil(() => !slash.gameObject.activeSelf, 1f));
        // The slash lasts about 0.6 s; at precision 1 that is roughly 0.55 to 0.65 s.
        Assert.Equal(0.6f, Time.time - born, 1);
        Assert.True(a.health < 1e6f && b.health < 1e6f);
        // Weapon 1 is stopped, rangeRatio is reset and both dummies are hidden, so the arrow-speed
        // checks meet no enemy.
        Hero.equipedWeapon[1].StopAllCo();
        Gd.tData.modifer.rangeRatio = 0;
        a.gameObject.SetActive(false);
        b.gameObject.SetActive(false);

        Hero.EquipWeapon(3);
        var arrow = Next(3);
        // One step is taken before reading x0, so the distance covers only the following 0.2 s of
        // flight.
        EngineHost.Step();
        var x0 = arrow.transform.position.x;
        EngineHost.RunFor(0.2f);
        Assert.Equal(2f, arrow.transform.position.x - x0, 1);
        Hero.weaponLevels[3].flySpdBoost = 20;
        arrow = Next(3);
        EngineHost.Step();
        x0 = arrow.transform.position.x;
        EngineHost.RunFor(0.2f);
        // With flySpdBoost 20, the same 0.2 s covers 2.4, which is 1.2 times the 2 units above.
        Assert.Equal(2.4f, arrow.transform.position.x - x0, 1);

        Hero.weaponLevels[3].flySpdBoost = 0;
        EngineHost.RunFor(1f);
        // Dummies at x 1.5 and 3 lie on the arrow's path. One arrow hits a and goes no further,
        // leaving b at full health. With penetraBoost 1, the next arrow reaches b as well.
        a = Dummy(1005, new Vector2(1.5f, 0));
        b = Dummy(1005, new Vector2(3f, 0));
        arrow = Next(3);
        EngineHost.RunFor(0.5f);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(a.health < 1e6f);
        Assert.Equal(1e6f, b.health);
        Hero.weaponLevels[3].penetraBoost = 1;
        a.health = 1e6f;
        // a gets its full health and its x of 1.5 back before the second arrow.
        a.transform.position = new Vector2(1.5f, 0);
        arrow = Next(3);
        EngineHost.RunFor(0.5f);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(a.health < 1e6f && b.health < 1e6f);

        Hero.equipedWeapon[3].StopAllCo();
        Hero.EquipWeapon(8);
        // Weapon 8 makes one aura object. With a at 0.5, the aura counts 3 attacks in 2.5 s, is
        // still active 5 s later and stays a child of the player.
        var aura = Live(8).Single();
        a.transform.position = new Vector2(0.5f, 0);
        EngineHost.RunFor(2.5f);
        Assert.Equal(3, aura.currentAtkNum);
        EngineHost.RunFor(5f);
        Assert.True(aura.gameObject.activeSelf);
        Assert.Same(Hero.transform, aura.transform.parent);
        Hero.EquipWeapon(8);
        Hero.EquipWeapon(8);
        // Two more equips of weapon 8 leave the aura's local y scale at 1.2.
        Assert.Equal(1.2f, aura.transform.localScale.y, 3);
    }

    [Fact]
    public void EvolvedWeaponsStopAndReplaceTheirBase()
    {
        Start();
        Dummy(1005, new Vector2(2, 1));
        // Weapons 2 to 4 fire for 0.5 s first, so the checks below also cover base weapons that
        // were already firing.
        foreach (var id in new[] { 2, 3, 4 }) Hero.EquipWeapon(id);
        EngineHost.RunFor(0.5f);
        foreach (var id in new[] { 15, 16, 17, 18 }) Hero.EquipWeapon(id);
        // Equipping 15 to 18 leaves exactly those four ids equipped, with none of 1 to 4
        // remaining.
        Assert.Equal(new[] { 15, 16, 17, 18 }, Hero.equipedWeapon.Keys.OrderBy(k => k));
        var shots = Launches(2.2f).ToLookup(l => l.id, l => l.t);
        // No id below 15 launches at all in the next 2.2 s.
        Assert.DoesNotContain(shots, g => g.Key < 15);
        Assert.Equal(2, shots[15].Count());
        Assert.InRange(shots[16].Count(), 10, 22);
        Assert.InRange(shots[17].Count(), 20, 23);
        Assert.Equal(8, shots[18].Count());
        // All eight weapon-18 launches share one time, so they leave in the same frame.
        Assert.Single(shots[18].Take(8).Distinct());
        var axes = Live(18);
        Assert.Equal(8, axes.Count);
        // atan2 × 4/π, rounded, picks the nearest multiple of 45°. Eight distinct values therefore
        // mean eight directions.
        Assert.Equal(8, axes.Select(p => Mathf.Round(Mathf.Atan2(p.transform.position.y, p.transform.position.x) * 4 / Mathf.PI)).Distinct().Count());
    }

    [Fact]
    public void ExpDropPulledInLevelsUpAndTheChosenPickApplies()
    {
        var gm = Start();
        Dummy(1005, new Vector2(3.2f, 0));
        // An exp drop worth 6 lands by the dummy. After 2 steps it is still under Drops, so it has
        // not been collected from where the player starts.
        Drops.SpawnEXPDrop(6, new Vector2(3.2f, 0));
        var drop = Drops.GetComponentInChildren<PlayerCollectableDrop>();
        EngineHost.Step(2);
        Assert.Same(Drops.transform, drop.transform.parent);
        // Moving the player to x = 2, 1.2 from the drop, puts the drop under Hero.expCollector
        // within 2 steps. The level only changes once the drop is pulled in, within 0.7 s.
        Hero.transform.position = new Vector3(2f, 0);
        EngineHost.Step(2);
        Assert.Same(Hero.expCollector, drop.transform.parent);
        Assert.Equal(1, Hero.Level);
        EngineHost.RunFor(0.7f);
        Assert.Equal(2, Hero.Level);
        // 6 exp is exactly what level 1 needs (see the LootExp test below), so level 2 starts at 0
        // exp.
        Assert.Equal(0f, Hero.exp);
        Assert.False(drop.gameObject.activeSelf);
        Assert.Same(Drops.transform, drop.transform.parent);
        Assert.Equal("2", Form<BattleSceneForm>(UIFormInfo.BattleSceneForm).levelTxt.text);
        var form = Form<WeaponChooseForm>(UIFormInfo.WeaponChooseForm);
        Assert.True(form.gameObject.activeSelf);
        // The level-up opens WeaponChooseForm and pauses the game. After 0.8 s the form shows
        // three distinct, fully faded-in offers.
        Assert.True(gm.isPause);
        EngineHost.RunFor(0.8f);
        var items = form.contentParent.GetComponentsInChildren<SingleWeapon>();
        Assert.Equal(3, items.Length);
        Assert.Equal(3, items.Select(i => i.titleTxt.text).Distinct().Count());
        Assert.All(items, i => Assert.Equal(1f, i.cg.alpha, 2));
        Assert.Equal("100", form.attriPack.healthTxt.text);

        var pick = items[0];
        var weapon = DBase.AllWeapons.Values.FirstOrDefault(w => w.name == pick.titleTxt.text);
        // A level text of "新" marks an offer for a weapon not yet owned. A weapon pick becomes
        // level 1 if new and 2 otherwise. A title that matches no weapon is a passive, which ends
        // at level 1.
        bool isNew = pick.levelTxt.text == "新";
        pick.OnClickChooseBtn();
        Assert.False(form.gameObject.activeSelf);
        Assert.False(gm.isPause);
        if (weapon != null)
            Assert.Equal(isNew ? 1 : 2, Hero.equipedWeapon[weapon.id].level);
        else
            Assert.Equal(1, Hero.equipedPassive[DBase.AllPassiveByType.Single(p => p.Value[0].name == pick.titleTxt.text).Key]);
    }

    /// <summary>
    /// Pools the items of 150 calls, so each contains or does-not-contain check covers many draws
    /// at once.
    /// </summary>
    static List<WeaponChooseArgs> Offers() =>
        Enumerable.Range(0, 150).SelectMany(_ => FunctionScript.GetWeaponChooseItems()).ToList();

    [Fact]
    public void OffersFollowUpgradesEvolutionCapsAndFillers()
    {
        Start();
        // Five equips leave weapon 1 at level 5, with these boosts, and GetCDR gives 1.35 for it.
        for (int i = 0; i < 5; i++) Hero.EquipWeapon(1);
        Assert.Equal(5, Hero.equipedWeapon[1].level);
        var lv = Hero.weaponLevels[1];
        Assert.Equal((2, 1, 0.15f, 10), (lv.valueBoost, lv.projectileBoost, lv.CDReduction, lv.areaBoost));
        Assert.Equal(1.35f, FunctionScript.GetCDR(DBase.AllWeapons[1]), 3);
        var offers = Offers();
        // Weapon 1 is no longer offered, and 15 is not offered until passive 1 is taken below.
        Assert.DoesNotContain(offers, o => o.isWeapon && (o.id == 1 || o.id == 15));
        Assert.Contains(offers, o => o.isWeapon && o.id == 2);

        Hero.LevelUpPassive(1);
        // One level of passive 1 adds 0.1 to dmgRatio; five levels give the 0.5 checked later.
        Assert.Equal(0.1f, Gd.tData.modifer.dmgRatio, 3);
        Assert.Contains(Offers(), o => o.isWeapon && o.id == 15);
        Hero.EquipWeapon(15);
        // Once 15 is equipped, weapon 1 is never offered again.
        Assert.DoesNotContain(Offers(), o => o.isWeapon && o.id == 1);

        foreach (var id in new[] { 2, 3, 4, 5, 6 }) Hero.EquipWeapon(id);
        foreach (var id in new[] { 2, 3, 4, 5, 6 }) Hero.LevelUpPassive(id);
        offers = Offers();
        // With weapons 2 to 6 and passives 2 to 6 added, every offer is an owned weapon, an owned
        // passive or an id above 13.
        Assert.All(offers, o => Assert.True(o.isWeapon ? Hero.equipedWeapon.ContainsKey(o.id) : Hero.equipedPassive.ContainsKey(o.id) || o.id > 13));

        // Every owned weapon and passive gets five more levels. Weapon 15 ends at level 3, and
        // only passives 14 and 15 and weapon 17 are still offered.
        foreach (var id in Hero.equipedWeapon.Keys.ToList()) for (int i = 0; i < 5; i++) Hero.EquipWeapon(id);
        foreach (var id in Hero.equipedPassive.Keys.ToList()) for (int i = 0; i < 5; i++) Hero.LevelUpPassive(id);
        Assert.Equal(0.5f, Gd.tData.modifer.dmgRatio, 3);
        Assert.Equal(3, Hero.equipedWeapon[15].level);
        Assert.All(Offers(), o => Assert.Contains((o.id, o.isWeapon), new[] { (14, false), (15, false), (17, true) }));
        // Three equips of 17 remove weapon 3. After that only passives 14 and 15 are offered.
        for (int i = 0; i < 3; i++) Hero.EquipWeapon(17);
        Assert.DoesNotContain(3, Hero.equipedWeapon.Keys);
        Assert.All(Offers(), o => Assert.Contains(o.id, new[] { 14, 15 }));
        Assert.All(Offers(), o => Assert.False(o.isWeapon));

        int gold = Gd.baseInfo.gold;
        Hero.health = 50;
        // Passives 15 and 14 together add 20 gold and raise health from 50 to 80, and 14 is not
        // kept in equipedPassive.
        Hero.LevelUpPassive(15);
        Hero.LevelUpPassive(14);
        Assert.Equal(gold + 20, Gd.baseInfo.gold);
        Assert.Equal(80f, Hero.health);
        Assert.DoesNotContain(14, Hero.equipedPassive.Keys);
    }

    [Fact]
    public void LevelsNeedMoreThanTheirExpGrantRoleBonusesAndStopAtTheTop()
    {
        Start();
        // 5 exp stays at level 1, and one more reaches level 2 with 0 left over.
        Hero.LootExp(5);
        Assert.Equal((1, 5f), (Hero.Level, Hero.exp));
        Hero.LootExp(1);
        Assert.Equal((2, 0f), (Hero.Level, Hero.exp));
        // While the chooser opened by that level-up is showing, 50 more exp changes nothing.
        Hero.LootExp(50);
        Assert.Equal((2, 0f), (Hero.Level, Hero.exp));
        var form = Form<WeaponChooseForm>(UIFormInfo.WeaponChooseForm);
        form.OnClose();
        // With expRatio 1, 6 exp takes level 2 at 0 exp to level 3 at 0 exp. The ratio is set back
        // to 0 afterwards.
        Gd.tData.modifer.expRatio = 1f;
        Hero.LootExp(6);
        Assert.Equal((3, 0f), (Hero.Level, Hero.exp));
        Gd.tData.modifer.expRatio = 0;
        while (Hero.Level < 16) Hero.LevelUp();
        Assert.Equal(0.3f, Gd.tData.modifer.expRatio, 3);
        while (Hero.Level < 20) Hero.LevelUp();
        Assert.Equal(0.3f, Gd.tData.modifer.expRatio, 3);
        Assert.Equal(0f, Gd.tData.modifer.dmgRatio);

        // Switching to role 2 resets the player to level 1 with 120 max health. Its levels up to
        // 30 give 0.3 dmgRatio and leave expRatio at 0.
        GameDataChanger.SetCurrentRole(2);
        Hero.SetPlayer();
        Assert.Equal((2, 1, 120f), (Hero.info.id, Hero.Level, Hero.maxHealth));
        while (Hero.Level < 30) Hero.LevelUp();
        Assert.Equal(0.3f, Gd.tData.modifer.dmgRatio, 3);
        Assert.Equal(0f, Gd.tData.modifer.expRatio);
        form.OnClose();
        // At level 30, LevelUp and 1000 exp leave the level at 30, keep all 1000 as exp and do not
        // open the chooser.
        Hero.LevelUp();
        Hero.LootExp(1000);
        Assert.Equal((30, 1000f), (Hero.Level, Hero.exp));
        Assert.False(form.gameObject.activeSelf);
    }

    [Fact]
    public void EliteBoxWalkedOntoPausesOnLootBoxFormAndClaimPaysCoinsAndItem()
    {
        var gm = Start();
        Hero.equipedWeapon[1].StopAllCo();
        var elite = Dummy(1101, new Vector2(2, 1), 300);
        // 500 damage kills the 300-health elite, and ending its death clip leaves a LootBox under
        // Drops.
        elite.TakeDamage(500, 0);
        EndDeathClip(elite);
        var box = Drops.GetComponentInChildren<LootBox>();
        Assert.NotNull(box);
        int gold = Gd.baseInfo.gold;
        // The wider exp collector reaches the box first; the box waits for the player.
        Stick.OnPointerDown(At(new Vector2(300, 300)));
        Stick.OnDrag(At(new Vector2(300, 300) + (Vector2)box.transform.position.normalized * 200));
        // The game pauses within 3 s, with the player within 0.7 of the box.
        Assert.True(EngineHost.RunUntil(() => gm.isPause, 3f));
        Assert.True(Vector2.Distance(Hero.transform.position, box.transform.position) < 0.7f);
        var form = Form<LootBoxForm>(UIFormInfo.LootBoxForm);
        Assert.True(form.gameObject.activeSelf);
        Assert.False(box.gameObject.activeSelf);
        // This first box hides levelUpBtn. Its fixed item is weapon 1 shown at "等级: 2", and it
        // offers 20 to 50 coins.
        Assert.False(form.levelUpBtn.gameObject.activeSelf);
        Assert.Equal((DBase.AllWeapons[1].name, "等级: 2"), (form.mustItem.titleTxt.text, form.mustItem.levelTxt.text));
        int coins = int.Parse(form.coinTxt.text);
        Assert.InRange(coins, 20, 50);
        // Claiming closes the form and resumes the game. It adds the coins to saved gold and to
        // Hero.lootCoins and raises weapon 1 to level 2.
        form.OnClickClaim();
        Assert.False(form.gameObject.activeSelf);
        Assert.False(gm.isPause);
        Assert.Equal(gold + coins, Gd.baseInfo.gold);
        Assert.Equal(coins, Hero.lootCoins);
        Assert.Equal(2, Hero.equipedWeapon[1].level);
    }

    [Fact]
    public void EveryOtherBoxOffersTheAdThatTriplesCoinsAndAddsTheOtherItems()
    {
        var gm = Start();
        // With coinRatio 1, the range checked below is 40 to 100, twice the 20 to 50 seen without
        // it.
        Gd.tData.modifer.coinRatio = 1f;
        var hud = Form<BattleSceneForm>(UIFormInfo.BattleSceneForm);
        Hero.equipedWeapon[1].StopAllCo();
        Hero.EquipWeapon(2);
        Hero.LevelUpPassive(1);
        // A first box is opened and claimed straight away, so the box spawned next is the second
        // one, which shows levelUpBtn.
        Hero.OpenAnLootBox();
        var form = Form<LootBoxForm>(UIFormInfo.LootBoxForm);
        form.OnClickClaim();
        Drops.SpawnLootBox(new Vector2(1, 2));
        var box = Drops.GetComponentInChildren<LootBox>();
        EngineHost.Step();
        // At (10, 1) the box gets one Image arrow on the HUD at local (500, 50). Back at (1, 2.5)
        // the arrow disappears, and the form stays closed until the box is moved onto the player.
        box.transform.position = new Vector2(10, 1);
        EngineHost.Step(2);
        var arrow = hud.contentParent.GetComponentsInChildren<Image>().Single();
        Assert.Equal(500f, arrow.transform.localPosition.x, 0);
        Assert.Equal(50f, arrow.transform.localPosition.y, 0);
        box.transform.position = new Vector2(1, 2.5f);
        EngineHost.Step(2);
        Assert.Empty(hud.contentParent.GetComponentsInChildren<Image>());
        Assert.False(form.gameObject.activeSelf);
        box.transform.position = Hero.transform.position;
        EngineHost.Step(2);
        Assert.True(form.gameObject.activeSelf);
        Assert.True(form.levelUpBtn.gameObject.activeSelf);

        int coins = int.Parse(form.coinTxt.text);
        Assert.InRange(coins, 40, 100);
        var before = (Hero.equipedWeapon[1].level, Hero.equipedWeapon[2].level, Hero.equipedPassive[1]);
        // The three levels sum to 4 before the ad, and each must rise by exactly 1 after the
        // claim.
        Assert.Equal(4, before.Item1 + before.Item2 + before.Item3);
        int gold = Gd.baseInfo.gold;
        // After the ad and 1.1 s, the coin text shows three times the offer and boxLevelTimes is
        // 1. Claiming then adds 3 × coins of gold.
        form.OnClickADBtn();
        EngineHost.RunFor(1.1f);
        Assert.Equal((coins * 3).ToString(), form.coinTxt.text);
        Assert.Equal(1, Hero.boxLevelTimes);
        form.OnClickClaim();
        Assert.False(gm.isPause);
        Assert.Equal(gold + coins * 3, Gd.baseInfo.gold);
        Assert.Equal((before.Item1 + 1, before.Item2 + 1, before.Item3 + 1), (Hero.equipedWeapon[1].level, Hero.equipedWeapon[2].level, Hero.equipedPassive[1]));
    }

    static InputField Type(InputField f, string text)
    {
        f.text = text;
        return f;
    }

    [Fact]
    public void CheatPanelOpensOnF2WhenAllowedAndEachButtonDoesWhatItNames()
    {
        UICheat cheat = null;
        // The build step makes a UICheat with a Panel and two Text charts, and sets each named
        // field to an InputField child of the panel. The preset turns on the editor debug mode and
        // isShuShuActive.
        var gm = Start(() =>
        {
            cheat = new GameObject("UICheat", typeof(RectTransform)).AddComponent<UICheat>();
            cheat.panel = TestGame.Child<RectTransform>(cheat, "Panel");
            cheat.weaponChart = TestGame.Child<Text>(cheat.panel, "Weapons");
            cheat.passChart = TestGame.Child<Text>(cheat.panel, "Passives");
            foreach (var f in new[] { "levelUpWeaponInputField", "levelUpPassiveInputField", "timeInputField", "equipWeaponInputField",
                         "moneyField", "mijiInputField", "charIndexInputField", "aheadMin" })
                TestGame.Set(cheat, f, TestGame.Child<InputField>(cheat.panel, f));
        }, c => { c.SetEditorDebugMode(); c.isShuShuActive = true; });
        Assert.False(cheat.panel.gameObject.activeSelf);
        // The charts list entries as "id: name", checked here for weapon 15 and passive 14.
        Assert.Contains($"15: {DBase.AllWeapons[15].name}", cheat.weaponChart.text);
        Assert.Contains($"14: {DBase.AllPassiveByType[14][0].name}", cheat.passChart.text);
        // F2 does nothing while isCheatToolAllowed is false. Once it is allowed, each press
        // toggles the panel.
        gm.gameConfig.isCheatToolAllowed = false;
        EngineHost.PressKey(KeyCode.F2);
        EngineHost.Step();
        Assert.False(cheat.panel.gameObject.activeSelf);
        gm.gameConfig.isCheatToolAllowed = true;
        EngineHost.PressKey(KeyCode.F2);
        EngineHost.Step();
        Assert.True(cheat.panel.gameObject.activeSelf);
        EngineHost.PressKey(KeyCode.F2);
        EngineHost.Step();
        Assert.False(cheat.panel.gameObject.activeSelf);

        Type(cheat.equipWeaponInputField, "5");
        cheat.EquipWeapon();
        Assert.Contains(5, Hero.equipedWeapon.Keys);
        Type(cheat.levelUpPassiveInputField, "3");
        cheat.LevelUpPassive();
        Assert.Equal(1, Hero.equipedPassive[3]);
        // Passive 3 at level 1 leaves max health at 120.
        Assert.Equal(120f, Hero.maxHealth, 3);
        Type(cheat.timeInputField, "3");
        // Time 3 sets Spawner.min to 3 and puts an enemy of spawner entry 3's elite type among the
        // live enemies.
        cheat.SetTime();
        Assert.Equal(3, Spawner.min);
        Assert.Contains(Spawner.liveEnemies, e => e.info.monsterID == DBase.AllSpawners[3].eliteType);
        cheat.PlayerLevelUp();
        Assert.Equal(2, Hero.Level);
        var chooser = Form<WeaponChooseForm>(UIFormInfo.WeaponChooseForm);
        Assert.True(chooser.gameObject.activeSelf);
        chooser.OnClose();
        Type(cheat.charIndexInputField, "3");
        // Resetting to role 3 gives player id 3 at level 1. sRedneres[2] becomes the shown
        // renderer and sRedneres[0] is hidden.
        cheat.ResetPlayerTo();
        Assert.Equal((3, 3, 1), (Gd.baseInfo.currentUseChar, Hero.info.id, Hero.Level));
        Assert.Same(Hero.sRedneres[2], Hero.spriteRenderer);
        Assert.True(Hero.spriteRenderer.gameObject.activeSelf);
        Assert.False(Hero.sRedneres[0].gameObject.activeSelf);

        int gold = Gd.baseInfo.gold;
        Type(cheat.moneyField, "500");
        cheat.ChangeMoney();
        Assert.Equal(gold + 500, Gd.baseInfo.gold);
        Type(cheat.mijiInputField, "1");
        cheat.StudyMiji();
        Assert.Equal(1, Gd.baseInfo.traitLevel[1]);
        cheat.UnlockAllChar();
        Assert.Equal(DBase.AllRoles.Keys.OrderBy(k => k), Gd.baseInfo.unlockChars.OrderBy(k => k));
        cheat.OpenLootBox();
        Assert.True(Form<LootBoxForm>(UIFormInfo.LootBoxForm).gameObject.activeSelf);
        Assert.True(gm.isPause);
        Form<LootBoxForm>(UIFormInfo.LootBoxForm).OnClickClaim();

        // A deadline 40 minutes ahead, fast-forwarded by 30, ends at due minus 30 minutes, 10
        // minutes from now.
        var due = System.DateTime.Now.AddMinutes(40);
        gm.SetDeadLine("ADEvent", due);
        Type(cheat.aheadMin, "30");
        cheat.FastfawardAllEventMin();
        Assert.Equal(due.AddMinutes(-30), Gd.baseInfo.impromptuEvents["ADEvent"].dl_TriggerTime);

        var log = new System.IO.StringWriter();
        var stdout = System.Console.Out;
        // Console.Out is swapped for a buffer so PrintGD's output can be searched. It is restored
        // in finally, even if PrintGD throws, so later output is not captured.
        System.Console.SetOut(log);
        try { cheat.PrintGD(); }
        finally { System.Console.SetOut(stdout); }
        Assert.Contains($"当前金币{Gd.baseInfo.gold}", log.ToString());

        // The ad SDK is initialised with nulls and ads are switched on before TestAD. 5 steps
        // later, the tracking log under TestGame.Persistent must hold a click line tagged "作弊器"
        // and a line with total_ad_amount 1.
        MopubNS.MopubSdk.getInstance().init(null, null);
        gm.gameConfig.isADActive = true;
        cheat.TestAD();
        EngineHost.Step(5);
        var track = System.IO.File.ReadAllLines(TestGame.Persistent + "/ta_events.jsonl");
        Assert.Contains(track, l => l.Contains("No9_battle_clickAD") && l.Contains("作弊器"));
        Assert.Contains(track, l => l.Contains("\"total_ad_amount\":1"));

        // Leaving the battle makes build index 1 the active scene and sets gameStat to Menu after
        // one step.
        cheat.FromBattleToMainScene();
        EngineHost.Step();
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(GameStat.Menu, gm.gameStat);
    }
}
