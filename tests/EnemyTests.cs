/*
 * Checks each regular enemy type from a fresh Level start. The player walks or is teleported near
 * the enemy, and the tests read positions, NavMeshAgent state, private fields by reflection and
 * the printed sound lines. Count tallies objects by exact name, and WaitFor steps 0.02 s frames
 * until a named object exists. Spawner tests call setAttributes and AddEnemy before the player
 * reaches the trigger, so the spawner runs with the test's own settings. Several tests end by
 * asserting that nothing reached the error console.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The warrior, shooter, magician and spawner, walked to from the Level's start.</summary>
public class EnemyTests
{
    /// <summary>
    /// Counts every Transform with exactly that name, so clones differ from placed objects by their
    /// (Clone) suffix.
    /// </summary>
    static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);

    /// <summary>Runs frames until the object named appears (at most 3 s) and returns it.</summary>
    static GameObject WaitFor(string name)
    {
        // 150 frames of 0.02 s make the 3 s limit. A missing or destroyed object converts to
        // false, and the method returns null on timeout.
        for (int i = 0; i < 150 && !Play.Object(name); i++) Play.Run("wait 0.02");
        return Play.Object(name);
    }

    [Fact]
    public void WarriorPatrolsChasesHitsIsFrozenByHitsAndDies()
    {
        Play.StartLevel();
        var w = Play.Get<EnemyWarrior>("Warrior");
        Play.Run("wait 1");
        // After a second of patrol the warrior has left (0, 0, 14) but stays within 3 units of it.
        Assert.NotEqual(new Vector3(0, 0, 14), w.transform.position);
        Assert.True(Vector3.Distance(w.transform.position, new Vector3(0, 0, 14)) < 3);

        // Walking north for 2 s brings the player to the warrior, and over the next 2 s its sword
        // takes health down to 90.
        var fight = Play.Run("hold Vertical 1", "wait 2", "hold Vertical 0", "wait 2");
        Assert.True(Play.Player.inCombat);
        Assert.Contains("sound: EnemySword", fight);
        Assert.Equal(90, Play.Player.health);

        var bar = Play.Field<UnityEngine.UI.Image>(w, "healthBar");
        Assert.Contains("sound: EnemyHit", Play.Run("press Fire1", "wait 0.1"));
        // One player hit leaves the bar at 0.75, a quarter of the warrior's life gone, and its
        // attacks pause for under half a second.
        Assert.Equal(0.75f, bar.fillAmount, 2);
        Assert.False(Play.Field<bool>(w, "canAttack"));
        Play.Run("wait 0.5");
        Assert.True(Play.Field<bool>(w, "canAttack"));
        // Exact equality: the bar's parent keeps a forward rotated 70 degrees about x.
        Assert.True(bar.transform.parent.forward == Quaternion.Euler(70, 0, 0) * Vector3.forward);

        string death = "";
        // Up to ten more hits 0.3 s apart, stopping at death.
        for (int i = 0; i < 10 && !Play.Field<bool>(w, "isDead"); i++) death += Play.Run("press Fire1", "wait 0.3");
        Assert.Contains("sound: EnemyDeath", death);
        // Once dead, its capsule collider is off and every child Rigidbody is non-kinematic; 3 s
        // later the object is destroyed, which converts to false.
        Assert.False(w.GetComponent<CapsuleCollider>().enabled);
        Assert.All(w.GetComponentsInChildren<Rigidbody>(), r => Assert.False(r.isKinematic));
        Play.Run("wait 3");
        Assert.False(w);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void ShooterStopsInRangeFacesAndShootsArrowsThatHurt()
    {
        Play.StartLevel();
        var s = Play.Get<EnemyShooter>("Shooter");
        // Walking north-east for 1.8 s brings the player within the shooter's reach.
        Play.Run("hold Vertical 1", "hold Horizontal 1", "wait 1.8", "hold Vertical 0", "hold Horizontal 0");
        var arrow = WaitFor("Arrow(Clone)");
        Assert.NotNull(arrow);
        // While shooting, the agent stands stopped within 6 units, and its forward is within 10
        // degrees of the player, measured on the ground plane.
        Assert.True(s.GetComponent<NavMeshAgent>().isStopped);
        Assert.True(Vector3.Distance(s.transform.position, Play.Player.transform.position) <= 6);
        var toPlayer = Play.Player.transform.position - s.transform.position;
        Assert.True(Vector3.Angle(s.transform.forward, new Vector3(toPlayer.x, 0, toPlayer.z)) <= 10);
        var from = arrow.transform.position;
        Play.Run("wait 0.1");
        // Over 0.1 s, the arrow's path and its forward agree within a degree, so it flies nose
        // first.
        Assert.True(Vector3.Angle(arrow.transform.forward, arrow.transform.position - from) < 1);
        // Within 0.8 s it hits, is destroyed, and the player has lost 10.
        Assert.Contains("sound: Hit", Play.Run("wait 0.8"));
        Assert.False(arrow);
        Assert.Equal(90, Play.Player.health);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void MagicianFiresOneHomingCharmAtATimeAndItsGemFollowsTheAttack()
    {
        Play.StartLevel();
        var m = Play.Get<EnemyMagician>("Magician");
        var gem = Play.Field<Material>(m, "materialStaffGem");
        // Walking north-west for 1.8 s brings the player to the magician.
        Play.Run("hold Vertical 1", "hold Horizontal -1", "wait 1.8", "hold Vertical 0", "hold Horizontal 0");
        var charm = WaitFor("Charm(Clone)");
        Assert.NotNull(charm);
        Assert.False(m.bulletDestroyed);
        // While the charm is out, the staff gem's red emission is above 0.2 and bulletDestroyed is
        // false.
        Assert.True(gem.GetColor("_EmissionColor").r > 0.2f);
        string flight = "";
        // Follows the charm frame by frame, for up to 3 s, until it is gone, checking at every
        // frame that no second charm exists.
        for (int i = 0; i < 150 && charm; i++)
        {
            flight += Play.Run("wait 0.02");
            Assert.True(Count("Charm(Clone)") <= 1);
        }
        Assert.Contains("sound: Hit", flight);
        Assert.True(m.bulletDestroyed);
        // Its hit leaves exactly one CharmExplosion and takes 15 health.
        Assert.Equal(1, Count("CharmExplosion(Clone)"));
        Assert.Equal(85, Play.Player.health);

        // After the player walks east for 2 s and waits 1 s, the gem's red has faded below 0.05.
        Play.Run("hold Horizontal 1", "wait 2", "hold Horizontal 0", "wait 1");
        Assert.True(gem.GetColor("_EmissionColor").r < 0.05f);
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void SpawnerSpawnsBatchesBlocksSavingThenRemovesItself()
    {
        Play.StartLevel();
        // Walking south for 2 s and then north for 2.6 s crosses the spawner's trigger, which
        // prints the line checked here.
        Assert.Contains("Entramos en el collider", Play.Run("hold Vertical -1", "wait 2", "hold Vertical 1", "wait 2.6", "hold Vertical 0"));
        Assert.False(Play.Player.canSave);
        // Warriors come two at a time: 2 on entry, 4 after 3 s and 6 after 6.2 s. About 3 s after
        // that the spawner is gone, saving is allowed again and no more appear.
        Assert.Equal(2, Count("Warrior(Clone)"));
        // Opens the pause menu, prints the Save button's state, then closes the menu.
        Assert.Contains("not interactable", Play.Run("press Escape", "wait 0.1", "show Save", "press Escape"));
        Play.Run("wait 3");
        Assert.Equal(4, Count("Warrior(Clone)"));
        Play.Run("wait 3.2");
        Assert.Equal(6, Count("Warrior(Clone)"));
        Assert.NotNull(Play.Object("Spawner"));
        Play.Run("wait 3");
        Assert.Null(Play.Object("Spawner"));
        Assert.True(Play.Player.canSave);
        Assert.Equal(6, Count("Warrior(Clone)"));
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void DetectionClearsCombatOnlyWhenNoEnemySeesThePlayer()
    {
        Play.StartLevel();
        Play.Run("hold Vertical 1", "wait 1.6", "hold Vertical 0", "wait 0.1");
        Assert.True(Play.Player.inCombat); // the warrior sees it, the shooter and magician do not
        Play.Run("hold Vertical -1", "wait 1.6", "hold Vertical 0", "wait 0.1");
        Assert.False(Play.Player.inCombat);
    }

    [Fact]
    public void SpawnerBatchLimitTenByThreeStopsAtNine()
    {
        Play.StartLevel();
        var spawner = Play.Get<Spawner>("Spawner");
        // The test expects spawned to stop at 9, the last multiple of three under ten; half a
        // second later the spawner is gone and saving returns.
        spawner.setAttributes("spawner-1", 20, 10, 0.5f, 3, 3);
        // Gives the spawner the prefab of the save's second enemy entry.
        spawner.AddEnemy(Host.Scenes.Save.enemyData[1].enemyPrefab);
        Play.Run("hold Vertical -1", "wait 2", "hold Vertical 0", "wait 1.2");
        Assert.Equal(9, Play.Field<int>(spawner, "spawned"));
        // Spawned enemies are the ones with an empty identifier: all 9 exist, and still 9 after
        // the spawner is destroyed.
        Assert.Equal(9, Object.FindObjectsOfType<Enemy>().Count(e => e.identifier == ""));
        Assert.False(Play.Player.canSave);
        Play.Run("wait 0.5");
        Assert.False(spawner);
        Assert.True(Play.Player.canSave);
        Assert.Equal(9, Object.FindObjectsOfType<Enemy>().Count(e => e.identifier == ""));
        Assert.Empty(Play.Errors);
    }

    [Fact]
    public void ReenteringACountOnlySpawnerKeepsOneBatchPerCooldown()
    {
        Play.StartLevel();
        var spawner = Play.Get<Spawner>("Spawner");
        // Entering, leaving and re-entering 0.1 s apart all fall within the 3 s cooldown, so
        // spawned stays at a single batch of 2.
        spawner.setAttributes("spawner-1", 0, 6, 3, 2, 3);
        foreach (var z in new[] { -12f, 0f, -12f })
        {
            Play.Teleport("Player", new Vector3(0, 0, z));
            Play.Run("wait 0.1");
        }
        Play.Run("wait 0.5");
        Assert.Equal(2, Play.Field<int>(spawner, "spawned"));
    }

    [Fact]
    public void ShooterFacesAPlayerStandingHigherAndShoots()
    {
        Play.StartLevel();
        // Standing 2 units higher, the player is still shot at, while the shooter's forward has no
        // y part at all, so it turns only about the vertical.
        Play.Teleport("Player", new Vector3(14, 2, 10));
        Assert.NotNull(WaitFor("Arrow(Clone)"));
        Assert.True(Play.Object("Shooter").transform.forward.y == 0);
    }

    [Fact]
    public void ShooterShootsOnlyInRangeWithLineOfSight()
    {
        Play.StartLevel();
        var s = Play.Get<EnemyShooter>("Shooter");
        var agent = s.GetComponent<NavMeshAgent>();
        // Seen (8) but out of range (6): it walks toward the player.
        Play.Teleport("Shooter", new Vector3(7.5f, 0, 2));
        Play.Run("wait 0.2");
        // Not stopped, and walking west: x drops below 7.4 within 0.2 s.
        Assert.False(agent.isStopped);
        Assert.True(s.transform.position.x < 7.4f);
        // In range, but the door stands between: it keeps walking, through the door, then stops and shoots.
        Play.Teleport("Player", new Vector3(-5, 0, -1.2f));
        Play.Teleport("Shooter", new Vector3(-5, 0, 4.5f));
        Play.Run("wait 0.2");
        // At first it walks on with no arrow fired; within a second it has passed the door to z
        // below 2.85, stopped and shot.
        Assert.False(agent.isStopped);
        Assert.Null(Play.Object("Arrow(Clone)"));
        Play.Run("wait 1");
        Assert.True(agent.isStopped);
        Assert.True(s.transform.position.z < 2.85f);
        Assert.NotNull(Play.Object("Arrow(Clone)"));
    }
}
