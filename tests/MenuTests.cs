/*
 * Exercises the main menu, options, loading and credits scenes and the AudioManager through the
 * host's typed commands and the shared save and settings objects under Host.Scenes. Tests change
 * those objects, reload MainMenu and wait one 0.02 s frame, so the reloaded scene reads them
 * before its buttons and controls are inspected. Scene gives the active scene's name after each
 * step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void MainMenuLoadGameNeedsASaveNewGameErasesItAndExitQuits()
    {
        Play.Start();
        // With no save, LoadGame shows as not interactable, and a click on it is refused with a
        // printed line.
        Assert.Contains("LoadGame (0.00, 0.00, 0.00) not interactable", Play.Run("show LoadGame"));
        Assert.Contains("LoadGame is not interactable", Play.Run("click LoadGame"));
        // A save with health 0 still leaves LoadGame off, while health 40 turns it on.
        Host.Scenes.Save.characterData = new CharacterData { health = 0 };
        SceneManager.LoadScene("MainMenu");
        Assert.Contains("not interactable", Play.Run("wait 0.02", "show LoadGame"));

        Host.Scenes.Save.characterData = new CharacterData { health = 40 };
        SceneManager.LoadScene("MainMenu");
        Assert.Contains("LoadGame (0.00, 0.00, 0.00) interactable", Play.Run("wait 0.02", "show LoadGame"));
        // NewGame clears characterData and opens Loading.
        Play.Run("click NewGame");
        Assert.Null(Host.Scenes.Save.characterData);
        Assert.Equal("Loading", Scene);

        bool quit = false;
        // Exit is detected through the Application.quitting event.
        Application.quitting += () => quit = true;
        SceneManager.LoadScene("MainMenu");
        Play.Run("wait 0.02", "click Exit");
        Assert.True(quit);
    }

    [Fact]
    public void OptionsSetVolumeAndResolutionAndShowThemAgain()
    {
        Play.Start();
        // Resolution index 1 gives 1280×720, 2 gives 1024×768 and 0 gives 1920×1080. The volume
        // goes to both AudioListener and the settings, and the settings keep the index.
        Play.Run("click Options", "set Volume 0.4", "set Resolution 1");
        Assert.Equal(0.4f, AudioListener.volume, 3);
        Assert.Equal(0.4f, Host.Scenes.Settings.volumeMusic, 3);
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Assert.Equal(1, Host.Scenes.Settings.valueResolutions);

        Play.Run("set Resolution 2");
        Assert.Equal((1024, 768), (Screen.width, Screen.height));
        Play.Run("set Resolution 0");
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));

        // After a reload, the options panel shows the stored volume and resolution index.
        Host.Scenes.Settings.valueResolutions = 1;
        SceneManager.LoadScene("MainMenu");
        Play.Run("wait 0.02", "click Options");
        Assert.Equal(0.4f, Play.Get<Slider>("Volume").value, 3);
        Assert.Equal(1, Play.Get<Dropdown>("Resolution").value);
    }

    [Fact]
    public void LoadingFillsWaitsForAKeyThenOpensLevelWithItsTheme()
    {
        Play.Start();
        Play.Run("click NewGame", "wait 0.1");
        // At 0.1 s the bar is below half and the prompt is hidden, and at 1.6 s the bar is between
        // 0.3 and 0.8. By 5.1 s it is at least 0.9 and the prompt shows, yet the scene does not
        // change.
        Assert.True(Play.Get<Image>("FillBar").fillAmount < 0.5f);
        Assert.DoesNotContain("Press any key", Play.Run("show AnyKeyText"));
        Play.Run("wait 1.5");
        Assert.InRange(Play.Get<Image>("FillBar").fillAmount, 0.3f, 0.8f); // it eases toward full, no faster
        Assert.DoesNotContain("Press any key", Play.Run("show AnyKeyText"));
        Play.Run("wait 3.5");
        Assert.True(Play.Get<Image>("FillBar").fillAmount >= 0.9f);
        Assert.Contains("Press any key to continue", Play.Run("show AnyKeyText"));
        Assert.Equal("Loading", Scene);

        // Jump counts as any key: it opens Level, starts the level theme and shows 5 dashes.
        var output = Play.Run("press Jump", "wait 0.1");
        Assert.Equal("Level", Scene);
        Assert.Contains("sound: LevelTheme", output);
        Assert.Contains("DashCount (0.00, 0.00, 0.00) text \"5\"", Play.Run("show DashCount"));
    }

    [Fact]
    public void CreditsScrollToThePanelThenReturnToTheMainMenu()
    {
        Play.Start();
        SceneManager.LoadScene("Credits");
        // After 1 s the credits have risen from -200 by at least 40 but not reached 0. By 4.2 s
        // they rest at 0, and 1.6 s later MainMenu loads.
        Play.Run("wait 1");
        float y = Play.Object("Credits").transform.position.y;
        Assert.InRange(y, -200 + 40, -1);
        Play.Run("wait 3.2");
        Assert.Equal(0, Play.Object("Credits").transform.position.y, 3);
        Assert.Equal("Credits", Scene);
        Play.Run("wait 1.6");
        Assert.Equal("MainMenu", Scene);

        SceneManager.LoadScene("Credits");
        // Escape skips the credits at once, returning to MainMenu with the cursor shown.
        Play.Run("wait 0.1", "press Escape", "wait 0.02");
        Assert.Equal("MainMenu", Scene);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void AudioManagerPlaysStopsAndPicksSoundsByName()
    {
        Play.StartLevel();
        var audio = Object.FindObjectOfType<AudioManager>();
        var theme = audio.sounds.First(s => s.name == "LevelTheme").source;
        Assert.True(theme.isPlaying);
        // Stopping LevelTheme silences its source, and the not-found line is in the output after
        // the second stop.
        audio.StopSFX("LevelTheme");
        Assert.False(theme.isPlaying);
        audio.StopSFX("LevelTheme");
        Assert.Contains("Sound: LevelTheme not found", Play.Output);

        // Clear lets the next asserts compare the whole output; removing \r leaves \n as the only
        // line separator.
        Play.Clear();
        audio.PlaySFX("Dash");
        audio.PlaySFXAtPosition("Victory", Vector3.zero);
        audio.PlaySFX("Nothing");
        Assert.Equal("sound: Dash\nsound: Victory\nSound: Nothing not found\n", Play.Output.Replace("\r", ""));

        Play.Clear();
        audio.PlayRandomPicthSFX("Hit", audio.sounds);
        var hit = audio.sounds.First(s => s.name == "Hit").source;
        // The random pitch lies in 0.8..1.2. The overload with a position plays too, and a name
        // missing from the given array prints not found.
        Assert.InRange(hit.pitch, 0.8f, 1.2f);
        audio.PlayRandomPicthSFX("EnemyHit1", audio.enemyHitsSounds, Vector3.one);
        audio.PlayRandomPicthSFX("Nowhere", audio.sounds, Vector3.one);
        Assert.Equal("sound: Hit\nsound: EnemyHit1\nSound: Nowhere not found\n", Play.Output.Replace("\r", ""));

        Play.Clear();
        // Twenty draws from each two-sound array, with and without a position, must give all four
        // names under the seeded generator.
        for (int i = 0; i < 20; i++) audio.PlayRandomSFX(audio.woodImpactSounds, Vector3.zero, false);
        for (int i = 0; i < 20; i++) audio.PlayRandomSFX(audio.footstepSounds, true);
        var lines = Play.Output.Replace("\r", "").Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(new[] { "sound: Footstep1", "sound: Footstep2", "sound: WoodImpact1", "sound: WoodImpact2" }, lines.Distinct().OrderBy(l => l));
    }
}
