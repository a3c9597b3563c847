/*
 * Scene-level helper for pausing through timeScale, loading scenes, and save queries and actions
 * forwarded to the SaveManager asset. It also stores the resolution and volume menu settings in
 * the SettingsGame asset. LevelSceneLoaded is a one-shot sceneLoaded handler: LoadScene subscribes
 * it, and it restores the save, makes Level the active scene and unsubscribes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class GameManager : MonoBehaviour
{
    [SerializeField] SaveManager saveManager;
    [SerializeField] SettingsGame menuSettings;

    //Game States

    public void Pause() {
        // A scale of 0 stops scaled time, so FixedUpdate and deltaTime-based motion halt until
        // UnPause.
        Time.timeScale = 0;
    }
    public void UnPause()
    {
        Time.timeScale = 1; 
    }


    //Load Scene -> Using in Main Menu Buttons
    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public bool CheckSaveData()
    {
        // A save counts only if character data exists with health above zero; EraseSaveData sets
        // that data to null.
        if(saveManager.characterData != null && saveManager.characterData.health > 0)
        {
            return true;
        }
        return false;
    }

    public void LevelSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if(this.CheckSaveData())
        {
            saveManager.LoadSaveData();
        }
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Level"));
        // Unsubscribing here means each subscription from LoadScene runs the handler once.
        SceneManager.sceneLoaded -= LevelSceneLoaded;
    }



    //Save and Erase Data
    public void SaveGame()
    {
        saveManager.SaveData();
    }
    public void EraseSaveData()
    {
        saveManager.EraseSaveData();
    }


    public void ChangeResolutions(Dropdown dropValue)
    {
        switch(dropValue.value)
        {
            // The index order must match the dropdown options: 0 is 1920x1080, 1 is 1280x720, 2 is
            // 1024x768 and any other value falls back to 1920x1080, all fullscreen.
            case 0:
                Screen.SetResolution(1920, 1080, true);
                break;
            case 1:
                Screen.SetResolution(1280, 720, true);
                break;
            case 2:
                Screen.SetResolution(1024, 768, true);
                break;
            default:
                Screen.SetResolution(1920, 1080, true);
                break;
        }

        // Stores the raw dropdown index, which RefreshResolutions writes back to a dropdown.
        menuSettings.valueResolutions = dropValue.value;
    }

    //Method to Slider get the volume
    public void ChangeVolume(Slider volumeMusic)
    {
        menuSettings.volumeMusic = volumeMusic.value;
        // AudioListener.volume is global, so this slider scales all audio, not only music.
        AudioListener.volume = menuSettings.volumeMusic;

    }

    public void RefreshResolutions(Dropdown drop)
    {
        drop.value = menuSettings.valueResolutions;
    }

    //Refresh Volume
    public void RefreshVolumeMusic(Slider volumeMusic)
    {
        volumeMusic.value = menuSettings.volumeMusic;
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    //Methods used in Pause and MenuManager

    public void SetCursorVisibility(bool visibility)
    {
        if(visibility)
            Cursor.visible = true;
        else
            Cursor.visible = false;
    }
}
