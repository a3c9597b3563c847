/*
 * Drives the player character through movement, combo, dash, both skills, damage, death, pause,
 * saving and loading, each test from a fresh Level start. WarriorAhead teleports the level's
 * warrior to a given z straight ahead, where it serves both as the target of the player's hits and
 * as the source of damage. Results are read from HUD texts, Animator parameters, the player's
 * public fields and, by reflection, private ones such as life, hurted and states. The waits
 * bracket when effects start and end, so changing a duration in the game can move an effect across
 * an assert.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using UI = UnityEngine.UI;

public class PlayerTests
{
    static Character P => Play.Player;
    static bool Active(string name) => Play.Object(name) != null;
    static string Text(string name) => Play.Get<UI.Text>(name).text;
    static Animator Anim => P.GetComponent<Animator>();
    /// <summary>
    /// Reads an enemy's private life field by reflection.
    /// </summary>
    static float Life(Enemy e) => Play.Field<float>(e, "life");
    static EnemyWarrior WarriorAhead(float z)
    {
        Play.Teleport("Warrior", new Vector3(0, 0, z));
        return Play.Get<EnemyWarrior>("Warrior");
    }

    [Fact]
    public void MoveTurnsCameraFollowsSleepAndWake()
    {
        Play.StartLevel();
        // 0.4 s to the right at 5 units/s gives x ≈ 2, turns the player to +x, and the camera
        // keeps an offset of (0, 10, -8).
        Play.Run("hold Horizontal 1", "wait 0.4", "hold Horizontal 0", "wait 0.1");
        Assert.Equal(2, P.transform.position.x, 1);
        Assert.True(P.transform.forward.x > 0.99f);
        Assert.Equal(P.transform.position + new Vector3(0, 10, -8), Play.Object("Main Camera").transform.position);
        // 9.9 s after the keys are released there is no Sleep yet, at 10.3 s there is, and any
        // input clears it.
        Play.Run("wait 9.8");
        Assert.False(Anim.GetBool("Sleep"));
        Play.Run("wait 0.4");
        Assert.True(Anim.GetBool("Sleep"));
        Play.Run("hold Vertical -1", "wait 0.1");
        Assert.False(Anim.GetBool("Sleep"));
    }

    [Fact]
    public void AttackComboStepsDamagesWarriorAndResets()
    {
        Play.StartLevel();
        var warrior = WarriorAhead(1.2f);
        // Three hits of 25 take 100 down to 25; the fourth takes 50, to -25, and kills.
        float[] life = { 75, 50, 25, -25 };
        for (int step = 1; step <= 4; step++)
        {
            Play.Run("press Fire1", "wait 0.4");
            Assert.Equal(step, Anim.GetInteger("ComboCount"));
            Assert.Equal(life[step - 1], Life(warrior));
        }
        Assert.True(Play.Field<bool>(warrior, "isDead"));
        // Within 0.6 s the combo count is back to 0, and walking works again.
        Play.Run("wait 0.6");
        Assert.Equal(0, Anim.GetInteger("ComboCount"));
        Play.Run("hold Horizontal 1", "wait 0.2");
        Assert.True(P.transform.position.x > 0.5f);
    }

    [Fact]
    public void DashMovesCountsDownAndReloads()
    {
        Play.StartLevel();
        // One dash carries the player about 1.5 to 1.8 along z and spends one of five charges.
        Assert.Contains("sound: Dash", Play.Run("press Jump", "wait 0.5"));
        Assert.InRange(P.transform.position.z, 1.5f, 1.8f);
        Assert.Equal("4", Text("DashCount"));
        Play.Run("wait 0.4");
        // Four more dashes 0.9 s apart empty the counter, and a fifth prints No dash energy; one
        // charge is back within 0.6 s of that press.
        for (int i = 0; i < 4; i++) Play.Run("press Jump", "wait 0.9");
        Assert.Contains("No dash energy", Play.Run("press Jump", "wait 0.3"));
        Assert.Equal("0", Text("DashCount"));
        Play.Run("wait 0.3");
        Assert.Equal("1", Text("DashCount"));
    }

    [Fact]
    public void LightBlastFliesHitsAndEmptyCooldownGivesAmmoBack()
    {
        Play.StartLevel();
        var warrior = WarriorAhead(4);
        // With one charge, LightBlast(Clone) appears between 0.45 and 0.55 s after the press, and
        // the ammo then reads 0.
        P.skill1Ammo = 1;
        Play.Run("press Fire2", "wait 0.45");
        Assert.False(Active("LightBlast(Clone)"));
        Play.Run("wait 0.1");
        Assert.True(Active("LightBlast(Clone)"));
        Assert.Equal("0", Text("Skill1Ammo"));
        // Within 1.5 s the blast reaches the warrior 4 units ahead and takes its life from 100 to
        // 0.
        Assert.Contains("sound: LightBlastImpact", Play.Run("wait 1.5"));
        Assert.Equal(0, Life(warrior));
        Assert.True(Active("LightBlastImpact(Clone)"));
        // The refused cast prints its message, and the impact effect is gone 2.3 s later; 12 s
        // more restore one charge.
        Assert.Contains("No light blast ammo.", Play.Run("press Fire2", "wait 2.3"));
        Assert.False(Active("LightBlastImpact(Clone)"));
        Play.Run("wait 12");
        Assert.Equal("1", Text("Skill1Ammo"));
    }

    [Fact]
    public void EnergyShieldBlocksDamageForFiveSeconds()
    {
        Play.StartLevel();
        // The shield is parented to the player and costs one of ten charges.
        Play.Run("press Fire3", "wait 0.45");
        Assert.Equal(P.transform, Play.Object("EnergyShield(Clone)").transform.parent);
        Assert.Equal("9", Text("Skill2Ammo"));
        // The warrior's sword is heard, but health stays at 100; the shield ends, with its sound,
        // by 5.45 s after the cast.
        WarriorAhead(1.2f);
        Assert.Contains("sound: EnemySword", Play.Run("wait 2"));
        Assert.Equal(100, P.health);
        Assert.Contains("sound: EnergyShieldEnd", Play.Run("wait 3"));
        Assert.False(Active("EnergyShield(Clone)"));
    }

    [Fact]
    public void DamageStaggersDeathShowsGameOverRetryAndMainMenu()
    {
        // Plays the same death twice, leaving through each game-over button in turn.
        foreach (var button in new[] { "Retry", "MainMenu" })
        {
            Play.StartLevel();
            WarriorAhead(1.2f);
            // The warrior's first hit takes 10, leaves the bar at 0.9 and sets hurted; with health
            // set to 10, a later hit kills within 2 s.
            Assert.Contains("sound: Hit", Play.Run("wait 0.5"));
            Assert.Equal(90, P.health);
            Assert.Equal(0.9f, Play.Get<UI.Image>("HealthBar").fillAmount, 3);
            Assert.True(Play.Field<bool>(P, "hurted"));
            P.health = 10;
            Play.Run("wait 2");
            Assert.True(Anim.GetBool("Death"));
            // GameOver sounds within the next 2 s, with the panel mid-fade. 5 s later the menu is
            // up, time is stopped and the cursor shows.
            Assert.Contains("sound: GameOver", Play.Run("wait 2"));
            Assert.InRange(Play.Get<UI.Image>("GameOverPanel").canvasRenderer.GetAlpha(), 0.1f, 0.9f);
            Play.Run("wait 5");
            Assert.True(Active("GameOverMenu"));
            Assert.Equal(0, Time.timeScale);
            Assert.True(Cursor.visible);
            // Escape opens no pause menu here and time stays stopped. The button restarts time and
            // goes to Loading for Retry and straight to MainMenu for MainMenu.
            Play.Run("press Escape", "wait 0.1");
            Assert.Equal(0, Time.timeScale);
            Assert.False(Active("PauseMenu"));
            Play.Run("click " + button);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(button == "Retry" ? "Loading" : "MainMenu", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void EscapePausesSaveStoresLevelAndContinueResumes()
    {
        Play.StartLevel();
        // While paused, at time scale 0, neither the skill nor movement takes effect: position and
        // ammo stay as they were.
        Play.Run("press Escape", "wait 0.1", "press Fire2", "hold Horizontal 1", "wait 0.6", "hold Horizontal 0");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(Vector3.zero, P.transform.position);
        Assert.Equal("10", Text("Skill1Ammo"));
        Play.Run("click Save");
        // Save stores health, the door's identifier, the spawner list and one position per enemy
        // entry.
        var save = Host.Scenes.Save;
        Assert.Equal(100, save.characterData.health);
        Assert.Equal("door-1", save.doorsData[0].doorIdentifier);
        Assert.Equal(new[] { "spawner-1" }, save.spawners);
        Assert.All(save.enemyData, e => Assert.Single(e.position));
        // The notification lasts about 2 s. Continue resumes time and hides the menu, and Escape
        // twice pauses and then resumes.
        Assert.True(Active("SaveNotification"));
        Play.Run("wait 2.1");
        Assert.False(Active("SaveNotification"));
        Play.Run("click Continue");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("PauseMenu"));
        Play.Run("press Escape", "wait 0.1", "press Escape", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NothingGivesControlBackWhileHurtStunnedOrAtTheLevelsEnd()
    {
        // The private states delegate is null while the player has no control.
        bool Control() => Play.Field<System.Delegate>(P, "states") != null;
        // A hit during a dash or a combo keeps its half-second stagger.
        foreach (var action in new[] { "Jump", "Fire1" })
        {
            Play.StartLevel();
            // A 10-point hit 0.1 s into the action: control is still off 0.4 s later and back 0.2
            // s after that.
            Play.Run("press " + action, "wait 0.1");
            P.TakeDamage(10);
            Play.Run("wait 0.4");
            Assert.False(Control());
            Play.Run("wait 0.2");
            Assert.True(Control());
        }
        // A stun during the stagger outlasts it, and Escape twice does not end it.
        P.TakeDamage(10);
        Play.Run("wait 0.1");
        // The stun starts 0.1 s after the hit and lasts 1 s. 0.7 s into it there is still no
        // control, and by 1.2 s control is back.
        P.Stun(1);
        Play.Run("wait 0.5", "press Escape", "wait 0.1", "press Escape", "wait 0.1");
        Assert.False(Control());
        Play.Run("wait 0.5");
        Assert.True(Control());
        // A stun during the Light Blast cast outlasts the cast.
        Play.Run("press Fire2", "wait 0.1");
        // Stunned 0.1 s into the cast: control is still off after 0.6 s and back after 1.1 s.
        P.Stun(1);
        Play.Run("wait 0.6");
        Assert.False(Control());
        Play.Run("wait 0.5");
        Assert.True(Control());
        // At the level's end neither the combo's end nor Escape twice gives control back.
        Play.Run("press Fire1", "wait 0.1");
        // LevelCompleted in the middle of a combo: a second later, and after Escape twice, control
        // is still off.
        P.LevelCompleted();
        Play.Run("wait 1", "press Escape", "wait 0.1", "press Escape", "wait 0.1");
        Assert.False(Control());
    }

    [Fact]
    public void LoadGameRestoresTheSavedLevel()
    {
        Play.StartLevel();
        // Before saving: a dash to z 1.7, one Light Blast leaving ammo 9, 30 damage, the door
        // opened and the warrior moved to (3, 0, 20).
        Play.Run("press Jump", "wait 0.5", "press Fire2", "wait 1");
        P.TakeDamage(30);
        Play.Get<Door>("Door").open = true;
        Play.Teleport("Warrior", new Vector3(3, 0, 20));
        // Saves, returns to the menu, loads, and passes Loading with Jump.
        Play.Run("press Escape", "wait 0.1", "click Save", "click MainMenu", "click LoadGame", "wait 5", "press Jump", "wait 0.1");
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Assert.Equal(70, P.health);
        // Position, dash count and ammo come back exactly as saved.
        Assert.Equal(new Vector3(0, 0, 1.7f), P.transform.position);
        Assert.Equal("4", Text("DashCount"));
        Assert.Equal("9", Text("Skill1Ammo"));
        Assert.True(Play.Get<Door>("Door").open);
        // The placed Warrior is gone, and a Warrior(Clone) stands within half a unit of the saved
        // z 20.
        Assert.False(Active("Warrior"));
        Assert.InRange(Play.Object("Warrior(Clone)").transform.position.z, 19.5f, 20.5f);
    }

    [Fact]
    public void DamageIsScaledByDefenseAndAttackMultipliers()
    {
        Play.StartLevel();
        P.TakeDamage(20);
        Assert.Equal(80, P.health);
        // Defense 0.5 halves the next 20 to 10, so health goes from 80 to 70.
        P.ApplyEffect(EffectPotions.Effect.AddDefense, 0.5f, 5);
        P.TakeDamage(20);
        Assert.Equal(70, P.health);
        P.ApplyEffect(EffectPotions.Effect.AddDamage, 1.5f, 5);
        Play.Run("wait 0.6", "press Fire1", "wait 5");
        // 37.5 is 1.5 times 25, the per-hit damage the combo test shows.
        Assert.Equal(37.5f, P.damage);
        // After the 5.6 s of waiting, the full 20 is taken, so health goes from 70 to 50.
        P.TakeDamage(20);
        Assert.Equal(50, P.health);
    }

    [Fact]
    public void StunIsRefusedWhileStunnedOrShielded()
    {
        Play.StartLevel();
        // A second Stun while already stunned is refused: one overlay and one Stun sound.
        P.Stun(1);
        P.Stun(1);
        Assert.True(Active("StunOverlay"));
        Assert.Single(Regex.Matches(Play.Output, "sound: Stun"));
        // Once the stun ends, the shield goes up, and a stun during the shield is refused too.
        Play.Run("wait 1.1", "press Fire3", "wait 0.5");
        Assert.False(Active("StunOverlay"));
        P.Stun(1);
        Assert.False(Active("StunOverlay"));
        Assert.Single(Regex.Matches(Play.Output, "sound: Stun"));
    }

    [Fact]
    public void AmmoIsCappedAtTen()
    {
        Play.StartLevel();
        P.skill1Ammo = 5;
        // 5 + 3 = 8. Another 3 would give 11 and is capped at 10, and shield ammo already at 10
        // stays at 10.
        P.AddAmmo(SkillAmmo.SkillType.LightBlast, 3);
        Assert.Equal("8", Text("Skill1Ammo"));
        P.AddAmmo(SkillAmmo.SkillType.LightBlast, 3);
        P.AddAmmo(SkillAmmo.SkillType.EnergyShield, 3);
        Assert.Equal((10, 10), (P.skill1Ammo, P.skill2Ammo));
        Assert.Equal("10", Text("Skill1Ammo"));
    }

    [Fact]
    public void SaveButtonNeedsSavingAllowedAndNoCombat()
    {
        Play.StartLevel();
        // Opens the pause menu, prints the Save button's state, then closes the menu.
        string Pause() => Play.Run("press Escape", "wait 0.1", "show Save", "press Escape", "wait 0.1");
        Assert.Contains("Save (0.00, 0.00, 0.00) interactable", Pause());
        P.canSave = false;
        Assert.Contains("not interactable", Pause());
        P.canSave = true;
        // Three enemies placed 4 units ahead put the player in combat, which turns Save off even
        // with canSave true.
        foreach (var enemy in new[] { "Warrior", "Shooter", "Magician" }) Play.Teleport(enemy, new Vector3(0, 0, 4));
        Assert.Contains("not interactable", Pause());
        Assert.True(P.inCombat);
    }
}
