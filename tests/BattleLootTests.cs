using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BattleScene;

public class BattleLootTests
{
    static GameData Gd => GameManager.Instance.gd;

    static GameManager Start(System.Action build = null)
    {
        var gm = BattleScene.Boot(null, build);
        Spawner.StopAllCoroutines();
        Gd.tData.modifer.def = 1000;
        return gm;
    }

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

    static List<(int id, float t)> Launches(float seconds)
    {
        var times = new List<(int, float)>();
        var seen = new HashSet<ProjectileBase>();
        for (float end = Time.time + seconds; Time.time < end;)
        {
            EngineHost.Step();
            var now = Object.FindObjectsOfType<ProjectileBase>().ToHashSet();
            times.AddRange(now.Where(p => !seen.Contains(p)).Select(p => (p.info.id, Time.time)));
            seen = now;
        }
        return times;
    }

    static IEnumerable<string> Numbers() => Form<UIFloatingTextCtrl>(UIFormInfo.UIFloatingTextCtrl)
        .GetComponentsInChildren<SingleFloatingText>().Select(t => t.mTxt.text);

    [Fact]
    public void WeaponsFireOnTheirCooldownAndHitForGetDmgShowingNumbers()
    {
        Start();
        Hero.equipedWeapon[1].StopAllCo();
        EngineHost.RunFor(0.5f);
        Gd.tData.modifer.dmgRatio = 0.5f;
        Gd.modifier.dmgRatio = 0.5f;
        var e = Dummy(1005, new Vector2(3, 0), 120);
        Hero.EquipWeapon(2);
        var shot = Next(2);
        EngineHost.RunFor(0.5f);
        Assert.False(shot.gameObject.activeSelf);
        float dmg = 120 - e.health;
        Assert.InRange(dmg, 12f, 18f);
        Assert.Contains(((int)dmg).ToString(), Numbers());
        var times = Launches(3f).Where(l => l.id == 2).Select(l => l.t).ToList();
        Assert.Equal(2, times.Count);
        Assert.Equal(1.3f, times[1] - times[0], 1);
    }

    [Fact]
    public void EachWeaponClassLaunchesItsOwnKindOfShot()
    {
        Start();
        Hero.equipedWeapon[1].StopAllCo();
        var e = Dummy(1005, new Vector2(2, 1));
        var far = Dummy(1001, new Vector2(-2.5f, -1.5f));
        foreach (var id in new[] { 3, 4, 5, 6, 7, 10, 11, 12 }) Hero.EquipWeapon(id);
        EngineHost.RunFor(0.2f);
        var line = Live(3)[0];
        var axe = Live(4)[0];
        var boomerang = (Projectile5)Live(5)[0];
        var ring = Live(6);
        var fan = Live(7);
        var ball = (Projectile11)Live(11)[0];
        var at = new[] { line, axe, boomerang }.Select(p => p.transform.position).ToArray();
        var v = boomerang.rb.velocity;
        var pivot = Hero.transform.Find("RotateSource");
        float spin = pivot.eulerAngles.z;
        Assert.Equal(2, ring.Count);
        Assert.All(ring, p => Assert.Same(pivot, p.transform.parent));
        Assert.Equal(0, Vector2.Distance(ring[0].transform.localPosition, -ring[1].transform.localPosition), 2);
        Assert.Equal(0.8f, ring[0].transform.localPosition.magnitude, 2);
        Assert.Equal(4, fan.Count);
        var area = Live(10)[0].transform.position;
        Assert.True(Mathf.Abs(area.x) <= 2.82f && Mathf.Abs(area.y) <= 5f);
        Assert.Equal(2, Live(12).Count);
        Assert.All(Live(12), p => Assert.True(new[] { e, far }.Min(x => Vector2.Distance(x.transform.position, p.transform.position)) < 0.6f));
        Assert.True(e.health + far.health < 2e6f);
        Assert.InRange(v.magnitude, 7.2f, 8f);
        Assert.Equal(0f, Vector2.Angle(v, e.transform.position), 0);

        EngineHost.RunFor(0.2f);
        Assert.Equal(2f, line.transform.position.x - at[0].x, 1);
        Assert.Equal(at[0].y, line.transform.position.y, 3);
        Assert.True(axe.transform.position.y - at[1].y > 3f);
        Assert.Equal(v.magnitude - 0.8f, boomerang.rb.velocity.magnitude, 1);
        Assert.Equal(0f, Vector2.Angle(v, boomerang.rb.velocity), 1);
        Assert.NotEqual(spin, pivot.eulerAngles.z);
        Assert.Equal(4, fan.Select(p => Mathf.Round(Mathf.Atan2(p.transform.position.y, p.transform.position.x) * 12)).Distinct().Count());

        var dirs = new HashSet<(float, float)>();
        for (int i = 0; i < 100 && ball.gameObject.activeSelf; i++)
        {
            EngineHost.Step();
            dirs.Add((Mathf.Sign(ball.initDir.x), Mathf.Sign(ball.initDir.y)));
            Assert.InRange(ball.transform.position.x, -3.1f, 3.1f);
            Assert.InRange(ball.transform.position.y, -5.3f, 5.3f);
        }
        Assert.True(dirs.Count >= 2);

        Hero.EquipWeapon(9);
        Assert.True(EngineHost.RunUntil(() => Live(9).Count == 1, 5.1f));
        var wheel = Live(9)[0].transform;
        Assert.Same(Hero.transform.Find("RotateSource2"), wheel.parent);
        Assert.Equal(2f, wheel.localPosition.magnitude, 2);
        EngineHost.RunFor(0.65f);
        Assert.Equal(2, Object.FindObjectsOfType<SubProjectile>().Length);
    }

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

    [Fact]
    public void ShotsKeepTheirPierceDurationAndSpeed()
    {
        Start();
        Gd.tData.modifer.projectileDurRatio = 1f;
        var a = Dummy(1005, Hero.transform.position + new Vector3(0.3f, 0.4f));
        var b = Dummy(1005, Hero.transform.position + new Vector3(0.3f, -0.4f));
        var slash = Next(1);
        float born = Time.time;
        Assert.True(EngineHost.RunUntil(() => !slash.gameObject.activeSelf, 1f));
        Assert.Equal(0.6f, Time.time - born, 1);
        Assert.True(a.health < 1e6f && b.health < 1e6f);
        Hero.equipedWeapon[1].StopAllCo();
        a.gameObject.SetActive(false);
        b.gameObject.SetActive(false);

        Hero.EquipWeapon(3);
        var arrow = Next(3);
        EngineHost.Step();
        var x0 = arrow.transform.position.x;
        EngineHost.RunFor(0.2f);
        Assert.Equal(2f, arrow.transform.position.x - x0, 1);
        Hero.weaponLevels[3].flySpdBoost = 20;
        arrow = Next(3);
        EngineHost.Step();
        x0 = arrow.transform.position.x;
        EngineHost.RunFor(0.2f);
        Assert.Equal(2.4f, arrow.transform.position.x - x0, 1);

        Hero.weaponLevels[3].flySpdBoost = 0;
        EngineHost.RunFor(1f);
        a = Dummy(1005, new Vector2(1.5f, 0));
        b = Dummy(1005, new Vector2(3f, 0));
        arrow = Next(3);
        EngineHost.RunFor(0.5f);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(a.health < 1e6f);
        Assert.Equal(1e6f, b.health);
        Hero.weaponLevels[3].penetraBoost = 1;
        a.health = 1e6f;
        a.transform.position = new Vector2(1.5f, 0);
        arrow = Next(3);
        EngineHost.RunFor(0.5f);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(a.health < 1e6f && b.health < 1e6f);
    }

    [Fact]
    public void EvolvedWeaponsStopAndReplaceTheirBase()
    {
        Start();
        Dummy(1005, new Vector2(2, 1));
        foreach (var id in new[] { 2, 3, 4 }) Hero.EquipWeapon(id);
        EngineHost.RunFor(0.5f);
        foreach (var id in new[] { 15, 16, 17, 18 }) Hero.EquipWeapon(id);
        Assert.Equal(new[] { 15, 16, 17, 18 }, Hero.equipedWeapon.Keys.OrderBy(k => k));
        var shots = Launches(3f).ToLookup(l => l.id, l => l.t);
        Assert.Empty(shots.Where(g => g.Key < 15));
        Assert.InRange(shots[15].Count(), 2, 3);
        Assert.InRange(shots[16].Count(), 15, 30);
        Assert.InRange(shots[17].Count(), 28, 31);
        Assert.Equal(16, shots[18].Count());
        Assert.Single(shots[18].Take(8).Distinct());
        var axes = Live(18);
        Assert.Equal(8, axes.Count);
        Assert.Equal(8, axes.Select(p => Mathf.Round(Mathf.Atan2(p.transform.position.y, p.transform.position.x) * 4 / Mathf.PI)).Distinct().Count());
    }
}
