/*
 * Plays the final stage through the host's typed commands. Tests teleport the player, hold input
 * axes, wait in simulated seconds and read the printed console text, then check the boss through
 * its components and, by reflection, its private fields. Enter puts the player two units inside
 * the stage facing the boss, and Until steps time in 0.02 s frames until a condition holds,
 * returning everything printed meanwhile. Every test begins with Play.StartLevel, so scene state
 * is new, and one test restarts the level midway for a fresh boss. Boss is looked up on each use,
 * so it always gives the boss of the current level.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Obj = UnityEngine.Object;

/// <summary>The final stage, the boss fight and the ending (the credits then return to MainMenu).</summary>
public class BossTests
{
    static EnemyBoss Boss => Obj.FindObjectOfType<EnemyBoss>();
    /// <summary>
    /// Reads the Animator's private field current to get the clip now playing; an empty string
    /// replaces a missing clip, so comparisons with == never meet null.
    /// </summary>
    static string Clip(EnemyBoss b) => Play.Field<AnimationClip>(b.GetComponent<Animator>(), "current")?.name ?? "";
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Only lines equal to line in full are counted, so a longer line holding the same words does
    /// not count.
    /// </summary>
    static int Count(string text, string line) => text.Split('\n').Count(l => l == line);

    /// <summary>Teleports north of the stage (at x), then walks 2 units into it, facing the boss.</summary>
    static EnemyBoss Enter(float x = 0)
    {
        // From z -26, 0.4 s of walking south brings the player to about z -28, two units short of
        // the boss at z -30.
        Play.Teleport("Player", new Vector3(x, 0, -26));
        Play.Run("hold Vertical -1", "wait 0.4", "hold Vertical 0");
        return Boss;
    }

    /// <summary>
    /// Checks done before each 0.02 s frame, for at most seconds of game time (20 s is about 1000
    /// frames), and returns the printed output; if done never holds, the assert fails naming the
    /// caller's line, which CallerLineNumber supplies.
    /// </summary>
    static string Until(Func<bool> done, float seconds = 20, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
    {
        var output = "";
        bool reached;
        // done is tested before the first wait, so a condition that already holds costs no frame
        // and returns an empty string; reached keeps the last result for the assert.
        for (float t = 0; !(reached = done()) && t < seconds; t += 0.02f) output += Play.Run("wait 0.02");
        Assert.True(reached, $"not reached by line {line}");
        return output;
    }

    [Fact]
    public void WalkToTheFinalStageBeatTheBossThenCreditsAndMainMenu()
    {
        Play.StartLevel();
        // Down to z -6, along x 4 past the spawner, then to (0, 0, -28) facing the boss at -30.
        var o = Play.Run("hold Vertical -1", "wait 1.2", "hold Vertical 0", "hold Horizontal 1", "wait 0.8", "hold Horizontal 0",
            "hold Vertical -1", "wait 4", "hold Vertical 0", "hold Horizontal -1", "wait 0.8", "hold Horizontal 0",
            "hold Vertical -1", "wait 0.4", "hold Vertical 0", "show Boss(Clone)");
        Assert.Contains("sound: BossTheme", o);
        Assert.Contains("Boss(Clone) (0.00, 0.00, -30.00)", o);

        // Fire3 raises the energy shield, and the two Fire2 presses 1.6 s apart each cast a Light
        // Blast; two BossHit lines and a bar at 0.33 show that both landed.
        o = Play.Run("wait 2", "press Fire3", "wait 0.1", "press Fire2", "wait 1.6", "press Fire2", "wait 1.6", "show BossHealth");
        Assert.Equal(2, Count(o, "sound: BossHit"));
        Assert.EndsWith(" fill 0.33\n", o);
        var boss = Boss;
        // Up to 30 melee presses 0.3 s apart, stopping as soon as the private isDead flag is set.
        for (int i = 0; i < 30 && !Play.Field<bool>(boss, "isDead"); i++) o += Play.Run("press Fire1", "wait 0.3");
        Assert.True(Play.Field<bool>(boss, "isDead"));
        Assert.True(Count(o, "sound: BossHit") > 2);
        // The Death clip shows the animator has switched, and the bar then reads empty.
        Assert.Equal("Death", Clip(boss));
        Assert.EndsWith(" fill 0.00\n", Play.Run("show BossHealth"));

        // LevelCompleted: Victory after 4 s, Credits about 14 s after the death.
        o = Play.Run("wait 13.6");
        // The 13.6 s wait ends just before the switch to Credits: Victory has sounded once and the
        // scene is still Level. The next 0.5 s crosses the switch, and 8 s of credits lead back to
        // MainMenu.
        Assert.Equal(1, Count(o, "sound: Victory"));
        Assert.Equal("Level", Scene);
        Play.Run("wait 0.5");
        Assert.Equal("Credits", Scene);
        Play.Run("wait 8");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void FinalStageSpawnsTheBossOnceRaisesTheSpikeSwapsThemesAndBlocksSaving()
    {
        Play.StartLevel();
        Enter();
        // The spike and boss-theme sounds are printed on consecutive lines, spike first.
        Assert.Contains("sound: Spike\nsound: BossTheme\n", Play.Output);
        // The level theme's source has stopped and the boss theme's is playing; both are read from
        // the AudioManager's sound entries.
        var sounds = Obj.FindObjectOfType<AudioManager>().sounds;
        Assert.False(sounds.First(s => s.name == "LevelTheme").source.isPlaying);
        Assert.True(sounds.First(s => s.name == "BossTheme").source.isPlaying);
        // Entering the stage blocks saving, and the FinalStage object no longer exists.
        Assert.False(Play.Player.canSave);
        Assert.Null(Play.Object("FinalStage"));
        // Out of the stage and back in: still one boss, one spike rise.
        Play.Run("hold Vertical 1", "wait 1", "hold Vertical -1", "wait 1", "hold Vertical 0");
        // After walking 1 s north and 1 s back, the stage edge has been crossed twice, yet the
        // boss count and the spike's playCount are still one.
        Assert.Single(Obj.FindObjectsOfType<EnemyBoss>());
        var spike = Play.Get<Animation>("Spike");
        Assert.Equal(("SpikeRise", 1), (spike.lastPlayed, spike.playCount));
        // Pausing shows the Save button as not interactable inside the stage.
        Assert.Contains("Save (0.00, 0.00, 0.00) not interactable", Play.Run("press Escape", "wait 0.1", "show Save"));
    }

    [Fact]
    public void BossWaitsForThePlayerThenSmokeThenItChases()
    {
        Play.StartLevel();
        // From (2.4, -28) to the boss at (0, -30) is √(2.4² + 2²) ≈ 3.12, just past 3.
        var boss = Enter(2.4f); // in the stage, 3.1 from the boss: beyond distanceRespawn 3
        var animator = boss.GetComponent<Animator>();
        Play.Run("wait 1");
        // After a second the boss is still waiting: its Animator is disabled, there is no smoke
        // and bossState is null.
        Assert.False(animator.enabled);
        Assert.Null(Play.Object("Smoke(Clone)"));
        Assert.Null(Play.Field<object>(boss, "bossState"));

        // 0.2 s west moves about one unit, to x ≈ 1.4, which puts the player √(1.4² + 2²) ≈ 2.44
        // from the boss, inside 3. By 1.3 s later the entry has begun.
        Play.Run("hold Horizontal -1", "wait 0.2", "hold Horizontal 0", "wait 1.3");
        Assert.True(animator.enabled);
        // The smoke is counted through its DelayedDestroy components, and five puffs must exist.
        Assert.Equal(5, Obj.FindObjectsOfType<DelayedDestroy>().Count(d => d.name == "Smoke(Clone)"));
        Play.Run("wait 0.7"); // the entry clip ends with StartMoving
        // Once the boss is moving, the main collider is on and the spawning collider is off.
        Assert.True(Play.Field<CapsuleCollider>(boss, "mainCollider").enabled);
        Assert.False(Play.Field<CapsuleCollider>(boss, "colliderSpawning").enabled);

        // Twelve units away the boss has to walk: z above -29 means it moved at least a unit
        // toward the player, with footsteps heard.
        Play.Teleport("Player", new Vector3(0, 0, -18));
        var o = Play.Run("wait 2.5");
        Assert.True(boss.transform.position.z > -29, boss.transform.position.ToString());
        Assert.Contains("sound: BossFootstep", o);
    }

    [Fact]
    public void SeededAttackPicksStayWithinEachPhase()
    {
        // Seed 7 fixes the random sequence, so the 300 picks below repeat on every run.
        Play.StartLevel(7);
        var boss = Enter(2.4f); // the boss keeps waiting, so only these picks run
        // RandomAttacks is private, so it is called by reflection with no arguments.
        var pick = typeof(EnemyBoss).GetMethod("RandomAttacks", BindingFlags.NonPublic | BindingFlags.Instance);
        // Life 300, 201: attacks 1..3; 200, 102: 1..4 with 4 rocks; 101, 1: 1..5 with 5 rocks and 2 boxes.
        foreach (var (damage, attacks, rocks, boxes) in new[] { (0f, 3, 3, 1), (99f, 3, 3, 1), (1f, 4, 4, 1), (98f, 4, 4, 1), (1f, 5, 5, 2), (100f, 5, 5, 2) })
        {
            if (damage > 0) boss.TakeDamage(damage);
            // After each of the 300 calls, numAtt holds the pick; the query is lazy and runs only
            // when the assert enumerates it.
            var picked = Enumerable.Range(0, 300).Select(_ => { pick.Invoke(boss, null); return Play.Field<int>(boss, "numAtt"); });
            // The sorted distinct picks must be exactly 1..attacks: every attack of the phase
            // shows up within 300 tries, and no higher one does.
            Assert.Equal(Enumerable.Range(1, attacks), picked.Distinct().OrderBy(n => n));
            Assert.Equal((rocks, boxes), (Play.Field<int>(boss, "rockInstantiate"), Play.Field<int>(boss, "boxInstantiate")));
        }
        // Total damage 299 leaves life 1 of 300, so the bar reads 1/300 to three decimals.
        Assert.Equal(1f / 300, Play.Get<Image>("BossHealth").fillAmount, 3);
    }

    [Fact]
    public void StompStunsBiteAndSmashHurtRocksBoxesAndMinionsAppear()
    {
        Play.StartLevel();
        var boss = Enter();
        var player = Play.Player;
        // Waits up to 20 s for the stomp to stun the player, which the StunOverlay object
        // appearing marks.
        var o = Until(() => Play.Object("StunOverlay") != null);
        var ring = Obj.FindObjectOfType<Attack3Boss>().transform;
        Assert.Contains("sound: Stun", o);
        // The stomp ring grows in x while its y scale stays at 0.5.
        Assert.True(ring.localScale.x > 0.5f && ring.localScale.y == 0.5f, ring.localScale.ToString());
        // StunTime counts whole seconds down: 2, then 1 a second later.
        Assert.Equal("2", Play.Get<Text>("StunTime").text);
        Play.Run("wait 1");
        Assert.Equal("1", Play.Get<Text>("StunTime").text);

        // Each bite (mouth collider) and smash (hands collider) takes 10.
        var drops = new System.Collections.Generic.List<(string clip, float drop)>();
        string current = "";
        float health = 0;
        // Follows clip changes frame by frame. On leaving an Attack1 or Attack2 clip, it records
        // the health lost since that clip began, then takes the new clip and health as the next
        // starting point. It stops once one of each has been recorded.
        Until(() =>
        {
            if (Clip(boss) == current) return false;
            if (current is "Attack1" or "Attack2") drops.Add((current, health - player.health));
            (current, health) = (Clip(boss), player.health);
            return drops.Any(d => d.clip == "Attack1") && drops.Any(d => d.clip == "Attack2");
        });
        // Every recorded bite and smash took exactly 10, so none missed and none hit twice within
        // one clip.
        Assert.All(drops, d => Assert.Equal(10, d.drop));

        // Anew; beyond every attack radius the boss only chases. Attack4/Attack5 are what attacksEvent invokes.
        Play.StartLevel();
        boss = Enter();
        // The player stands twelve units east of the boss, and Attack4 is then called directly.
        var feet = new Vector3(12, 0, -30);
        Play.Teleport("Player", feet);
        boss.Attack4();
        Play.Run("wait 0.6");
        var rocks = Obj.FindObjectsOfType<ColliderObject>().Where(c => c.name == "Rock(Clone)").ToList();
        Assert.Equal(3, rocks.Count);
        // Each rock is at height 2 and within one unit of the player's feet, measured on the
        // ground plane.
        Assert.All(rocks, r => Assert.True(r.transform.position.y == 2 && Vector3.Distance(new Vector3(r.transform.position.x, 0, r.transform.position.z), feet) <= 1));
        // In these 0.6 s, health falls from 100 to 40.
        Assert.Equal(40, Play.Player.health);
        // A Box(Clone) with a Rigidbody is spawned as well.
        Assert.NotNull(Play.Get<Rigidbody>("Box(Clone)"));

        boss.Attack5();
        Play.Run("wait 0.6");
        // Attack5 gives three Minion-tagged objects, all within 10 units of the boss.
        var minions = GameObject.FindGameObjectsWithTag("Minion");
        Assert.Equal(3, minions.Length);
        Assert.All(minions, m => Assert.True(Vector3.Distance(m.transform.position, boss.transform.position) < 10));
        // Nothing reached the error console during the whole test.
        Assert.Empty(Play.Errors);
    }
}
