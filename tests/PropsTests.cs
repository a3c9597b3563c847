/*
 * Drives a started Level with scripted input commands and checks the props the player runs into.
 * On the walk east these are potions and ammo; elsewhere they are a box broken by an attack, a
 * switch that opens a door only once, and lava that leads to a game-over menu. Each test starts
 * the level, sometimes passing a number to StartLevel, and then checks the text returned by
 * Play.Run or Play.Output and the state of scene objects. Two tests spawn many copies to check
 * random outcomes: weighted loot with an empty pool, and the effect potion's four effect types.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Pickups, breakable box, door switch and lava, walked into in the Level.</summary>
public class PropsTests
{
    /// <summary>
    /// Regex.Escape makes the part match literally, so characters such as parentheses in names are
    /// not read as pattern syntax.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    /// <summary>
    /// The effect test indexes this array by (int)effect, so the order pairs each Effect value with
    /// its overlay.
    /// </summary>
    static readonly string[] Overlays = { "Buff1Overlay", "Buff2Overlay", "Debuff1Overlay", "Debuff2Overlay" };

    [Fact]
    public void WalkingEastPicksUpPotionsAndAmmo()
    {
        Play.StartLevel();
        Play.Player.health = 50;
        Play.Player.skill1Ammo = 5;
        var heal = Play.Object("HealPotion");
        // The copy is not kept; heal still refers to the scene's own potion, and Unity's
        // overloaded == reports it as null once it is destroyed on pickup.
        Object.Instantiate(heal, new Vector3(5.2f, 0.5f, 0), heal.transform.rotation);

        var text = Play.Run("hold Horizontal 1", "wait 0.8", "show Player");
        Assert.Contains("health 80", text);
        Assert.True(heal == null);
        // Health reads 100 after 0.3 s more and 80 after another 0.4 s, so pickups along the route
        // move health both up and down.
        Assert.Contains("health 100", Play.Run("wait 0.3", "show Player"));
        Assert.Contains("health 80", Play.Run("wait 0.4", "show Player"));
        Play.Run("wait 2.6", "hold Horizontal 0", "show");
        text = Play.Output;
        // The four potion sounds are the scene heal potion, its copy, the damage potion and the
        // effect potion. The two ammo sounds are the two ammo pickups.
        Assert.Equal(4, Count(text, "sound: Potion"));
        Assert.Equal(2, Count(text, "sound: SkillAmmo"));
        Assert.Contains("Skill1Ammo (0.00, 0.00, 0.00) text \"8\"", text);
        Assert.Contains("Skill2Ammo (0.00, 0.00, 0.00) text \"10\"", text);
        foreach (var name in new[] { "DamagePotion", "EffectPotion", "LightBlastAmmo", "EnergyShieldAmmo" })
            Assert.Null(Play.Object(name));

        // Single fails unless exactly one of the four overlay names resolves to an object.
        var overlay = Overlays.Select(Play.Object).Single(o => o != null);
        var bar = overlay.GetComponentInChildren<UnityEngine.UI.Image>();
        // The fill bar drains over time: it lies in 0.7–0.95 here, in 0.6–0.85 after 1 s, and the
        // overlay is inactive after 8 s more.
        Assert.InRange(bar.fillAmount, 0.7f, 0.95f);
        Play.Run("wait 1");
        Assert.InRange(bar.fillAmount, 0.6f, 0.85f);
        Play.Run("wait 8");
        Assert.False(overlay.activeSelf);
        Assert.Equal("", Play.Errors);
    }

    [Fact]
    public void AttackBreaksTheBoxIntoBrokenPropAndOneLoot()
    {
        Play.StartLevel();
        Play.Teleport("Player", new Vector3(17.5f, 0, 0));
        // A short step east and a stop put the box at x 20 within attack reach.
        Play.Run("hold Horizontal 1", "wait 0.3", "hold Horizontal 0", "wait 0.5");
        Assert.NotNull(Play.Object("Box"));
        var text = Play.Run("press Fire1", "wait 0.3");
        Assert.Contains("sound: WoodImpact", text);
        Assert.Null(Play.Object("Box"));
        Assert.True(Vector3.Distance(new Vector3(20, 0.418f, 0), Play.Object("BrokenBox(Clone)").transform.position) < 1e-4f);
        // Only clones count as loot, which excludes Items placed in the scene.
        var loot = Object.FindObjectsOfType<Item>().Where(i => i.name.EndsWith("(Clone)")).ToList();
        Assert.Single(loot);
        Assert.True(Vector3.Distance(new Vector3(20, 1, 0), loot[0].transform.position) < 1e-4f);
    }

    [Fact]
    public void SwitchOpensTheDoorOnceAndSpringsBack()
    {
        Play.StartLevel();
        var door = Play.Get<Door>("Door");
        var press = Play.Get<Animation>("DoorSwitch");
        var text = Play.Run("hold Horizontal -1", "wait 0.9", "hold Horizontal 0");
        Assert.Contains("sound: DoorSwitch", text);
        // DoorOpen is not heard yet even though door.open is already true; the sound arrives
        // within the next 0.5 s.
        Assert.DoesNotContain("sound: DoorOpen", text);
        Assert.Equal("DoorSwitch", press.lastPlayed);
        Assert.True(door.open);
        Assert.Contains("sound: DoorOpen", Play.Run("wait 0.5"));

        text = Play.Run("hold Horizontal -1", "wait 0.5", "hold Horizontal 0");
        Assert.Contains("sound: DoorSwitch", text);
        Assert.Equal("DoorSwitchReverse", press.lastPlayed);
        Assert.Equal(0.8f, press.GetComponent<AudioSource>().pitch);

        // Stepping off the switch springs it back at pitch 1, but the door animation still has
        // played only once.
        text = Play.Run("hold Horizontal 1", "wait 0.4", "hold Horizontal 0", "wait 1");
        Assert.Equal("DoorSwitch", press.lastPlayed);
        Assert.Equal(1f, press.GetComponent<AudioSource>().pitch);
        Assert.DoesNotContain("DoorOpen", text);
        Assert.True(door.open);
        Assert.Equal(1, door.GetComponent<Animation>().playCount);
    }

    [Fact]
    public void LavaKillsThePlayer()
    {
        Play.StartLevel();
        Play.Teleport("Player", new Vector3(-8, 0, 0));
        Play.Run("hold Horizontal -1", "wait 0.6", "hold Horizontal 0");
        Assert.True(Play.Player.health <= 0);
        Assert.Contains("sound: GameOver", Play.Run("wait 7.5"));
        Assert.NotNull(Play.Object("GameOverMenu"));
    }

    [Fact]
    public void LootRollFavoursTheHeavierItemAndAnEmptyPoolDropsNothing()
    {
        Play.StartLevel(7);
        var box = Play.Object("Box");
        var at = new Vector3(0, 1, 1.3f); // over both of the player's hit boxes
        // All 200 copies are stacked where a single attack hits every one of them.
        for (int i = 0; i < 200; i++) Object.Instantiate(box, at, box.transform.rotation);
        Play.Run("press Fire1", "wait 0.2");
        int heal = Object.FindObjectsOfType<HealPotion>().Count(p => p.name == "HealPotion(Clone)");
        int ammo = Object.FindObjectsOfType<SkillAmmo>().Count(p => p.name == "LightBlastAmmo(Clone)");
        // Each box drops exactly one loot, either a heal potion or light-blast ammo.
        Assert.Equal(200, heal + ammo);
        Assert.InRange(heal, 35, 75); // weights 10 and 30: 10 numbers in 40 pick the heal potion
        // Integer math applies, e.g. heal 60 needs ammo above 60*3/2 = 90, against an expected
        // 150.
        Assert.True(ammo > heal * 3 / 2);

        Play.Run("wait 1");
        var empty = Object.Instantiate(box, at, box.transform.rotation);
        // With itemPool emptied, the box still breaks, giving 201 broken boxes, but adds no item,
        // so the count stays at 200.
        Play.Field<List<DropAux>>(empty.GetComponent<Box>(), "itemPool").Clear();
        Play.Run("press Fire1", "wait 0.2");
        Assert.True(empty == null);
        Assert.Equal(201, Object.FindObjectsOfType<Transform>().Count(t => t.name == "BrokenBox(Clone)"));
        Assert.Equal(200, Object.FindObjectsOfType<Item>().Count(i => i.name.EndsWith("(Clone)")));
    }

    [Fact]
    public void EffectPotionAppliesEachOfItsFourEffectsWithItsAmount()
    {
        Play.StartLevel(3);
        var character = Play.Player;
        var potion = Play.Object("EffectPotion");
        var seen = new HashSet<EffectPotions.Effect>();
        // Up to 40 copies are spawned, stopping early once all four effects are seen.
        for (int i = 0; i < 40 && seen.Count < 4; i++)
        {
            var copy = Object.Instantiate(potion, new Vector3(0, 0.5f, 0), potion.transform.rotation).GetComponent<EffectPotions>();
            Play.Run("wait 0.04");
            Assert.True(copy == null);
            var effect = Play.Field<EffectPotions.Effect>(copy, "effectType");
            seen.Add(effect);
            Assert.NotNull(Play.Object(Overlays[(int)effect]));
            // The values are checked right after each pickup and are expected to be set, not
            // compounded, so a repeated AddDamage still reads 1.5, and ReduceDamage writes 0.75
            // over it.
            switch (effect)
            {
                case EffectPotions.Effect.AddDamage: Assert.Equal(1.5f, Play.Field<float>(character, "damageMultiplier")); break;
                case EffectPotions.Effect.AddDefense: Assert.Equal(0.5f, Play.Field<float>(character, "damageTakenMultiplier")); break;
                case EffectPotions.Effect.ReduceDamage: Assert.Equal(0.75f, Play.Field<float>(character, "damageMultiplier")); break;
                case EffectPotions.Effect.ReduceSpeed: Assert.Equal(4f, Play.Field<float>(character, "moveSpeed")); break;
            }
        }
        Assert.Equal(4, seen.Count);
    }
}
