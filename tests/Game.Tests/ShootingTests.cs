/*
 * Checks enemy loot drops, car part bonus rolls, the player's and companion's health display and
 * death, and the enemy AI actions for searching, taking cover, aiming and reloading. Each helper
 * builds its object inactive, sets fields, then activates it, so activation code sees those
 * values. Random.InitState pins every roll, and Host advances frames and time while Animator
 * triggers and AudioSource.ClipsAtPoint record what happened.
 */
using System.Collections.Generic;
using System.Linq;
using EnemyAI;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Kind = EnemyDrop.DropResultType;

public class ShootingTests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so Fresh.Start resets shared state before each
    /// one.
    /// </summary>
    public ShootingTests() => Fresh.Start();

    /// <summary>
    /// Far, positive infinity, is the cover spot expected when none is taken and the target used to
    /// mean there is none.
    /// </summary>
    static readonly Vector3 Target = new Vector3(10, 1, 0), Spot = new Vector3(3, 0, 2), Far = Vector3.positiveInfinity;

    /// <summary>
    /// Exactly one part type rate and one rarity rate are set, so any roll past that chance must
    /// land on a fallback.
    /// </summary>
    static EnemyDrop Dropper(float potion, float ammo, PartType type, float typeRate, Rarity rarity, float rarityRate)
    {
        var g = new GameObject("Enemy");
        g.SetActive(false);
        var d = g.AddComponent<EnemyDrop>();
        (d.potionRate, d.ammoRate) = (potion, ammo);
        d.typeRates = new List<PartTypeDropRate> { new PartTypeDropRate { type = type, dropChance = typeRate } };
        d.rarityRates = new List<PartDropRate> { new PartDropRate { rarity = rarity, dropChance = rarityRate } };
        g.SetActive(true);
        return d;
    }

    // Each seed's drop checked against its own three rolls: the kind, then the part's type and rarity.
    static List<EnemyDrop.DropResult> Drops(EnemyDrop d, System.Func<float, float, float, (Kind, PartType, Rarity)> expect)
    {
        var all = new List<EnemyDrop.DropResult>();
        for (int seed = 0; seed < 60; seed++)
        {
            // Seeding twice with the same value hands the expectation the same three numbers
            // DropLoot draws. For example, a first value of 0.45 with rates 0.3 and 0.3 misses the
            // potion cut and falls under 0.6, so Ammo.
            Random.InitState(seed);
            var (kind, type, rarity) = expect(Random.value, Random.value, Random.value);
            Random.InitState(seed);
            var r = d.DropLoot();
            Assert.Equal(kind, r.resultType);
            if (kind == Kind.CarPart)
                Assert.Equal((type, rarity, type.ToString(), 0f), (r.droppedPart.type, r.droppedPart.rarity, r.droppedPart.partName, r.droppedPart.GetBonusValue()));
            all.Add(r);
        }
        return all;
    }

    [Fact]
    public void EnemyDropsPotionAmmoOrTheRolledPart()
    {
        var d = Dropper(0.3f, 0.3f, PartType.Turbocharger, 1f, Rarity.Epic, 1f);
        // Below 0.3 gives a potion, below 0.6 ammo, and anything else the Epic Turbocharger, so
        // all three kinds must turn up across 60 seeds.
        var kinds = Drops(d, (roll, t, r) => (roll < 0.3f ? Kind.Potion : roll < 0.6f ? Kind.Ammo : Kind.CarPart, PartType.Turbocharger, Rarity.Epic));
        Assert.Equal(3, kinds.Select(r => r.resultType).Distinct().Count());
        var item = new GameObject("Item").AddComponent<DropItem>();
        // The three values given to Number come back unchanged from the three getters.
        item.Number(7, 1.5f, 2);
        Assert.Equal((7, 1.5f, 2), (item.ItemNumber(), item.ItemMG(), item.ItenRare()));
    }

    [Fact]
    public void RollsPastTheSummedRatesFallBackToEngineBlockAndCommon()
    {
        // With potion and ammo at zero every drop is a part. A type roll up to 0.5 keeps BrakeDisc
        // and anything above gives EngineBlock; rarity likewise gives Legendary or Common. The 60
        // seeds must produce all four pairs. The part cuts use <= where the kind cut uses <.
        var d = Dropper(0f, 0f, PartType.BrakeDisc, 0.5f, Rarity.Legendary, 0.5f);
        var parts = Drops(d, (roll, t, r) => (Kind.CarPart, t <= 0.5f ? PartType.BrakeDisc : PartType.EngineBlock,
            r <= 0.5f ? Rarity.Legendary : Rarity.Common)).Select(p => (p.droppedPart.type, p.droppedPart.rarity)).Distinct().Count();
        Assert.Equal(4, parts);
        // Potion and ammo rates summing to 1 leave no room for a part, so the type and rarity
        // passed here are never compared.
        var sure = Dropper(0.5f, 0.5f, PartType.BrakeDisc, 1f, Rarity.Legendary, 1f);
        Drops(sure, (roll, t, r) => (roll < 0.5f ? Kind.Potion : Kind.Ammo, 0, 0));
    }

    static float[] Stats(CarParts p) => new[] { p.torqueBonusPercent, p.brakeBonusPercent, p.rpmBonusPercent, p.speedBonusPercent };

    [Fact]
    public void BonusGoesOnOneStatWithinItsRarityRange()
    {
        // Bounds for the rarity whose enum value is the index. RollBonus must clear both preset
        // 0.5 stats and leave a single nonzero stat inside its bounds.
        var ranges = new[] { (0.01f, 0.03f), (0.03f, 0.05f), (0.05f, 0.08f), (0.08f, 0.12f) };
        Random.InitState(5);
        for (int i = 0; i < 40; i++)
        {
            var part = new CarParts { rarity = (Rarity)(i % 4), torqueBonusPercent = 0.5f, speedBonusPercent = 0.5f };
            part.RollBonus();
            float v = Assert.Single(Stats(part), s => s != 0f);
            Assert.InRange(v, ranges[i % 4].Item1, ranges[i % 4].Item2);
            Assert.Equal(v, part.GetBonusValue());

            var rolled = new CarParts();
            // A fresh part gets one stat rolled and its rarity derived from it; 0.045 is at least
            // 0.03 and below 0.06, so Rare.
            rolled.DetermineRarityFromBonus();
            float roll = Assert.Single(Stats(rolled), s => s != 0f);
            Assert.Equal(roll < 0.03f ? Rarity.Common : roll < 0.06f ? Rarity.Rare : roll < 0.09f ? Rarity.Epic : Rarity.Legendary, rolled.rarity);
        }
        // With all four stats already set, only one is overwritten.
        var kept = new CarParts { torqueBonusPercent = 0.5f, brakeBonusPercent = 0.5f, rpmBonusPercent = 0.5f, speedBonusPercent = 0.5f };
        kept.DetermineRarityFromBonus();
        Assert.Equal(3, Stats(kept).Count(s => s == 0.5f));
        Assert.Equal(0f, new CarParts().GetBonusValue());
    }

    /// <summary>
    /// The player gets a TextMeshPro label and any other tag gets a legacy Text, so Hp reads
    /// whichever one is present.
    /// </summary>
    static SimplePlayerHealth Body(string tag)
    {
        var g = new GameObject(tag);
        g.SetActive(false);
        g.tag = tag;
        g.AddComponent<Animator>();
        var h = g.AddComponent<SimplePlayerHealth>();
        h.hpBar = new GameObject(tag + "Bar").AddComponent<SimpleHealthBar>();
        h.hpText = new GameObject(tag + "Hp");
        if (tag == "Player") h.hpText.AddComponent<TextMeshProUGUI>(); else h.hpText.AddComponent<Text>();
        h.damageEffect = h.damageEffect2 = Host.Prefab("Blood");
        h.deathSound = new AudioClip();
        g.SetActive(true);
        return h;
    }

    static string Hp(SimplePlayerHealth h) => h.hpText.GetComponent<TMP_Text>()?.text ?? h.hpText.GetComponent<Text>().text;

    static readonly Vector3 O = Vector3.zero;

    /// <summary>
    /// The manager is created before the bodies, and one frame runs so their start-up code has
    /// finished before a test acts.
    /// </summary>
    static (SimplePlayerHealth player, SimplePlayerHealth friend, GameManager4 manager) Stage()
    {
        var m = new GameObject("GameManager").AddComponent<GameManager4>();
        var parts = (Body("Player"), Body("Friend"), m);
        Host.Frame();
        return parts;
    }

    [Fact]
    public void DamageAndHealingShowOnBarsAndTextsUntilThePlayerDies()
    {
        var (p, f, m) = Stage();
        // The player starts at 50. Taking 10 sets the bar to 40/50 = 0.8 at once, but the text
        // changes only after a frame.
        p.TakeDamage(O, O, 10f, null, null);
        Assert.Equal(0.8f, p.hpBar.fill, 4);
        Host.Frame();
        Assert.Equal("40/50", Hp(p));
        // TakeDamage2 with zero still costs 1 point and rewrites the text immediately, as does the
        // companion's loss of 30 out of 100.
        p.TakeDamage2(O, O, 0f, null, null);
        Assert.Equal("39/50", Hp(p));
        f.TakeDamage(O, O, 30f, null, null);
        Assert.Equal(("70/100", 0.7f), (Hp(f), f.hpBar.fill));
        // Healing past the maximum stops at 50/50, HPMinus takes 1, and Bed refills to full.
        p.HPPlus(100f);
        Host.Frame();
        Assert.Equal((1f, "50/50"), (p.hpBar.fill, Hp(p)));
        p.HPMinus();
        Assert.Equal("49/50", Hp(p));
        p.Bed();
        Assert.Equal("50/50", Hp(p));
        // Raising the player's maximum by 10 also lifts the companion's maximum to 110 and leaves
        // its current 70.
        p.HPMaxPlus(10);
        Host.Frame();
        Assert.Equal(("60/60", "70/110"), (Hp(p), Hp(f)));
        // The Death trigger comes after more than 0.4 and at most 0.6 seconds, and gCount counts
        // the death once.
        p.TakeDamage2(O, O, 60f, null, null);
        Host.Run(0.4f);
        Assert.Empty(p.GetComponent<Animator>().Triggers);
        Host.Run(0.2f);
        Assert.Equal(("Death", 1), (Assert.Single(p.GetComponent<Animator>().Triggers), m.gCount));
    }

    [Fact]
    public void BombKillsThePlayerOnceAndTheCompanionIsHiddenTwoSecondsLater()
    {
        var (p, f, m) = Stage();
        // A bomb empties the player's health at once and plays the death sound a single time.
        p.BombDamage();
        Assert.Equal(("0/50", 0f), (Hp(p), p.PHealth()));
        Assert.Equal(p.deathSound, Assert.Single(AudioSource.ClipsAtPoint));
        f.BombDamage();
        Host.Frame();
        Assert.Equal("Death", Assert.Single(f.GetComponent<Animator>().Triggers));
        // The companion is still active at 1.9 seconds and is hidden and retagged Finish by 2.1. A
        // hit on the dead player in between triggers no second death.
        Host.Run(1.9f);
        Assert.True(f.gameObject.activeSelf);
        p.TakeDamage(O, O, 5f, null, null);
        Host.Run(0.2f);
        Assert.Equal(("Finish", false), (f.tag, f.gameObject.activeSelf));
        Assert.Equal(("Death", 1), (Assert.Single(p.GetComponent<Animator>().Triggers), m.gCount));
    }

    [Fact]
    public void HitsOfZeroOrLessStillCostThePlayerAndANegativeOneHealsTheCompanion()
    {
        var (p, f, _) = Stage();
        // Together, a -5 TakeDamage and a 0 TakeDamage2 leave the player 0.2 below its 50.
        p.TakeDamage(O, O, -5f, null, null);
        p.TakeDamage2(O, O, 0f, null, null);
        Assert.Equal(49.8f, p.PHealth(), 4);
        // A negative TakeDamage2 lifts the companion's text above its maximum, while the bar fill
        // stops at 1.
        f.TakeDamage2(O, O, -5f, null, null);
        Assert.Equal(("105/100", 1f), (Hp(f), f.hpBar.fill));
    }

    /// <summary>
    /// The enemy's destination starts at its own position. The Moving checks read speed 6 as
    /// evadeSpeed, 4 as chaseSpeed and 0 as standing.
    /// </summary>
    static StateController Enemy(Vector3 at, params Vector3[] spots)
    {
        var g = new GameObject("Soldier");
        g.SetActive(false);
        g.transform.position = at;
        var c = g.AddComponent<StateController>();
        c.nav = g.AddComponent<NavMeshAgent>();
        c.nav.destination = at;
        c.enemyAnimation.anim = g.AddComponent<Animator>();
        c.enemyAnimation.gunMuzzle = Host.Child(g, "Muzzle", new Vector3(0, 1, 0)).transform;
        (c.generalStats.evadeSpeed, c.generalStats.chaseSpeed, c.nearRadius) = (6f, 4f, 1f);
        c.classStats.reloadSound = new AudioClip();
        c.personalTarget = Target;
        c.coverLookup.spots.AddRange(spots);
        g.SetActive(true);
        return c;
    }

    /// <summary>
    /// Creates a fresh action asset and gives FocusMoveAction the ClearShotDecision it needs.
    /// OnEnableAction can be skipped, and Act runs once.
    /// </summary>
    static T Act<T>(StateController c, bool enable = true) where T : Action, new()
    {
        var a = ScriptableObject.CreateInstance<T>();
        if (a is FocusMoveAction f) f.clearShotDecision = ScriptableObject.CreateInstance<ClearShotDecision>();
        if (enable) a.OnEnableAction(c);
        a.Act(c);
        return a;
    }

    static void Moving(StateController c, Vector3 to, float speed) => Assert.Equal((to, speed), (c.nav.destination, c.nav.speed));

    [Fact]
    public void EnemySearchesTakesCoverAimsAndReloads()
    {
        var c = Enemy(Vector3.zero, Spot);
        Act<SearchAction>(c);
        Moving(c, Target, 4f);
        Act<FindCoverAction>(c);
        Moving(c, Spot, 6f);
        c.enemyAnimation.angularSpeed = 90f;
        var focus = Act<FocusMoveAction>(c);
        Moving(c, Target, 0f);
        // Another enemy on the same asset turns and strafes to its own destination, not this one's.
        var other = Enemy(new Vector3(-4, 0, 0));
        focus.OnEnableAction(other);
        focus.Act(other);
        Moving(other, new Vector3(-4, 0, 0), 6f);
        // With no turning speed left, the focused enemy strafes toward its cover spot, and the
        // next Act starts aiming.
        c.enemyAnimation.angularSpeed = 0f;
        focus.Act(c);
        Assert.True(c.Strafing);
        Moving(c, Spot, 6f);
        focus.Act(c);
        Assert.True(c.Aiming && c.enemyAnimation.pendingAim);
        Moving(c, Spot, 6f);
        Act<SpotFocusAction>(c, false);
        Moving(c, Target, 0f);
        Act<ExitFocusAction>(c);
        Assert.False(c.focusSight || c.Strafing);
        Act<GoToShotSpotAction>(c);
        Assert.False(c.enemyAnimation.pendingAim);
        Moving(c, Target, 4f);
        Act<ReturnToCoverAction>(c);
        Moving(c, Spot, 4f);
        // Act runs twice here, yet only one Reload trigger and one sound result.
        Act<ReloadAction>(c, false).Act(c);
        Assert.Equal(("Reload", 1), (Assert.Single(c.enemyAnimation.anim.Triggers), AudioSource.ClipsAtPoint.Count));
    }

    [Fact]
    public void CoverIsTakenOnlyWhenFreeAndNearerTheTarget()
    {
        var holder = Enemy(Vector3.zero, Spot);
        Act<FindCoverAction>(holder);
        // Spot is already held, so late gets no cover: hash -1 and CoverSpot Far.
        var late = Enemy(new Vector3(3, 0, 3), Spot);
        Act<FindCoverAction>(late);
        Assert.Equal((-1, Far), (late.coverHash, late.CoverSpot));
        // The candidate (6,0,0) is about 4.1 from the target, farther than the current cover
        // (9,0,0) at about 1.4, so the enemy keeps (9,0,0).
        var near = Enemy(new Vector3(8, 0, 0), new Vector3(6, 0, 0));
        near.CoverSpot = new Vector3(9, 0, 0);
        Act<FindCoverAction>(near);
        Moving(near, new Vector3(9, 0, 0), 6f);
        // With no spots, the destination falls back to the enemy's own position and it stops.
        var bare = Enemy(new Vector3(1, 0, 1));
        bare.nav.destination = Target;
        Act<FindCoverAction>(bare);
        Moving(bare, new Vector3(1, 0, 1), 0f);
    }

    [Fact]
    public void AimFollowsWhetherAColliderBlocksTheShot()
    {
        var c = Enemy(Vector3.zero);
        c.nav.destination = new Vector3(5, 0, 5);
        var focus = Act<FocusMoveAction>(c);
        focus.Act(c);
        Moving(c, Vector3.zero, 6f);
        Assert.True(c.Aiming);
        // The wall spans x 4.5 to 5.5 across the line from the muzzle at (0,1,0) to the target at
        // (10,1,0). Moved to x 12, it lies beyond the target.
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(5, 1, 0);
        wall.AddComponent<BoxCollider>().size = new Vector3(1, 3, 3);
        focus.Act(c);
        Assert.False(c.Aiming || c.enemyAnimation.pendingAim);
        wall.transform.position = new Vector3(12, 1, 0);
        focus.Act(c);
        Assert.True(c.haveClearShot && c.Aiming);
    }

    [Fact]
    public void WithoutTargetOrCoverTheEnemyHoldsStillAndReloadsOnlyWhenEmpty()
    {
        var c = Enemy(new Vector3(2, 0, 2));
        // Without a target, searching and returning to cover both hold the enemy in place at speed
        // 0.
        c.personalTarget = Far;
        c.nav.destination = Target;
        Act<SearchAction>(c);
        Moving(c, new Vector3(2, 0, 2), 0f);
        c.nav.destination = Target;
        Act<ReturnToCoverAction>(c);
        Moving(c, new Vector3(2, 0, 2), 0f);
        // This spot is 0.3 away, inside nearRadius 1. Returning there queues the aim and drops
        // focusSight.
        c.CoverSpot = new Vector3(2.3f, 0, 2);
        c.Aiming = c.focusSight = true;
        Act<ReturnToCoverAction>(c);
        Assert.True(c.enemyAnimation.pendingAim);
        Assert.False(c.focusSight);
        // With three bullets left, the reload never triggers.
        c.bullets = 3;
        Act<ReloadAction>(c, false);
        Assert.Empty(c.enemyAnimation.anim.Triggers);
    }
}
