/*
 * ScriptableObject asset that holds save state in memory. It stores character stats and position,
 * door open flags by identifier, the identifiers of spawners present, and lists of enemy positions
 * for each prefab. SaveData reads all of these from the live scene. LoadSaveData writes them back:
 * it opens doors, destroys spawners missing from the saved list, and replaces every enemy of the
 * three enemy types with fresh prefab instances. Enemies are matched to enemyData entries by
 * prefab tag, so the entries must be set up in the asset beforehand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "SaveManager", menuName = "Save/SaveManager", order = 1)]
public class SaveManager : ScriptableObject
{
    public List<DoorData> doorsData = new List<DoorData>();
    public List<string> spawners = new List<string>();
    public CharacterData characterData;
    public List<EnemyData> enemyData = new List<EnemyData>();

    public void SaveData()
    {
        SaveCharacter();
        SaveDoors();
        SaveSpawners();
        SaveEnemies();
    }

    /// <summary>
    /// LoadCharacter reads characterData without a null check, so callers check first, as
    /// GameManager.LevelSceneLoaded does through CheckSaveData.
    /// </summary>
    public void LoadSaveData()
    {
        LoadCharacter();
        LoadDoors();
        LoadSpawners();
        LoadEnemies();
    }

    public void EraseSaveData()
    {
        //erase Character info
        characterData = null;

        //erases Door info
        doorsData.Clear();

        //erases Spawners
        spawners.Clear();

        //erase Enemies
        for (int i = 0; i < enemyData.Count; i++)
        {
            // Only the positions are cleared; the enemyData entries and their prefabs set up in
            // the asset remain.
            enemyData[i].position.Clear();
        }
    }

    void SaveCharacter()
    {
        // A fresh instance on each save replaces the previous snapshot.
        characterData = new CharacterData();
        var character = FindObjectOfType<Character>();
        characterData.SetAttributes(   character.health,
                                        character.dashCount,
                                        character.skill1Ammo,
                                        character.skill2Ammo,
                                        character.transform.position
                                        );
        
    }

    void LoadCharacter()
    {
        var character = FindObjectOfType<Character>();
        character.health = characterData.health;
        character.dashCount = characterData.dashCount;
        character.skill1Ammo = characterData.skill1Ammo;
        character.skill2Ammo = characterData.skill2Ammo;
        character.transform.position = characterData.position;
        // The fields were written directly, so the UI is refreshed to match them.
        character.UpdateCharacterUI();
    }

    void SaveDoors()
    {
        doorsData.Clear();

        var doors = FindObjectsOfType<Door>();
        
        foreach (var item in doors)
        {
            doorsData.Add(new DoorData());
            // Fills the entry just appended, giving one DoorData per door in the scene.
            doorsData[doorsData.Count - 1].SetAttributes(item.identifier, item.open);
        }
    }

    void LoadDoors()
    {
        var doors = FindObjectsOfType<Door>();
        
        foreach (var item in doors)
        {
            for (int i = 0; i < doorsData.Count; i++)
            {
                // A door with no matching entry keeps its current state; if identifiers repeat in
                // the data, the last match sets the state.
                if(doorsData[i].doorIdentifier == item.identifier)
                {
                    item.open = doorsData[i].open;
                    if(item.open)
                    {
                        // Opening plays the door's default Animation clip.
                        item.GetComponent<Animation>().Play();
                    }
                }
            }
        }
    }

    void SaveSpawners()
    {
        spawners.Clear();
        var spawner = FindObjectsOfType<Spawner>();

        foreach (var item in spawner)
        {
            spawners.Add(item.identifier);
        }
    }

    void LoadSpawners()
    {
        // This local list shadows the spawners field, which is reached below as this.spawners.
        var spawners = new List<string>();
        //All Spawners of Scene
        var newSpawners = FindObjectsOfType<Spawner>();
        foreach (var item in newSpawners)
        {
            spawners.Add(item.identifier);
        }

        //Remove all Spawners equals the new spawners
        for (int i = spawners.Count - 1; i >= 0; i--)
        {
            // The outer loop runs backward so RemoveAt only shifts entries already checked. For
            // example, scene spawners A, B and C with saved A and C leave B.
            for (int j = 0; j < this.spawners.Count; j++)
            {
                if(spawners[i] == this.spawners[j])
                {
                    spawners.RemoveAt(i);
                    break;
                }
            }
        }

        //Erases all spawners that are not equal saved scritps spawners
        foreach (var item in newSpawners)
        {
            for (int k = 0; k < spawners.Count; k++)
            {
                if(item.identifier == spawners[k])
                {
                    // Destroys each scene spawner whose identifier was absent at save time, such
                    // as B in the example above.
                    Destroy(item.gameObject);
                }
            }
        }

    }

    void SaveEnemies()
    {
        for (int i = 0; i < enemyData.Count; i++)
        {
            // Positions are cleared and rebuilt, so each save holds only the enemies present now.
            enemyData[i].position.Clear();
        }

        var enemies = FindObjectsOfType<EnemyWarrior>();
        var enemyShooter = FindObjectsOfType<EnemyShooter>();
        var enemyMagician = FindObjectsOfType<EnemyMagician>();
        

        foreach (var item in enemies)
        {
            for (int m = 0; m < enemyData.Count; m++)
            {
                // An enemy is recorded under every entry whose prefab tag equals its own; one
                // matching no entry is not saved.
                if(item.tag == enemyData[m].enemyPrefab.tag)
                {
                    enemyData[m].position.Add(item.transform.position);
                }
            }
        }

        foreach (var item in enemyShooter)
        {
            for (int m = 0; m < enemyData.Count; m++)
            {
                if(item.tag == enemyData[m].enemyPrefab.tag)
                {
                    enemyData[m].position.Add(item.transform.position);
                }
            }
        }

        foreach (var item in enemyMagician)
        {
            for (int n = 0; n < enemyData.Count; n++)
            {
                if(item.tag == enemyData[n].enemyPrefab.tag)
                {
                    enemyData[n].position.Add(item.transform.position);
                }
            }
        }
    }

    void LoadEnemies()
    {
        //erase all enemies
        var enemies = FindObjectsOfType<EnemyWarrior>();
        var enemyShooter = FindObjectsOfType<EnemyShooter>();
        var enemyMagician = FindObjectsOfType<EnemyMagician>();

        foreach (var item in enemies)
        {
            // Every existing enemy of these types is removed before respawning, whether it was
            // placed in the level or spawned later.
            Destroy(item.gameObject);    
        }

        foreach (var item in enemyShooter)
        {
            Destroy(item.gameObject);    
        }

        foreach (var item in enemyMagician)
        {
            Destroy(item.gameObject);
        }

        //load enemies position
        for (int i = 0; i < enemyData.Count; i++)
        {
            for (int j = 0; j < enemyData[i].position.Count; j++)
            {
                // Only positions are stored, so each enemy spawns with its prefab's rotation.
                Instantiate(enemyData[i].enemyPrefab, enemyData[i].position[j], enemyData[i].enemyPrefab.transform.rotation);
            }
        }



    }
}

/// <summary>
/// Snapshot of the character's health, dash count, both skill ammo counts and position.
/// </summary>
[Serializable]
public class CharacterData
{
    public float health;
    public int dashCount;
    public int skill1Ammo;
    public int skill2Ammo;
    public Vector3 position;

    public void SetAttributes(
        float health,
        int dashCount,
        int skill1Ammo,
        int skill2Ammo,
        Vector3 position
        )
    {
        this.health = health;
        this.dashCount = dashCount;
        this.skill1Ammo = skill1Ammo;
        this.skill2Ammo = skill2Ammo;
        this.position = position;
    }

}

/// <summary>
/// Open state of one door, keyed by its identifier.
/// </summary>
[Serializable]
public class DoorData
{
    public string doorIdentifier;
    public bool open;

    public void SetAttributes(string doorIdentifier, bool open)
    {
        this.doorIdentifier = doorIdentifier;
        this.open = open;
    }
}

/// <summary>
/// An enemy prefab with the positions of its instances at save time; the prefab's tag is the match
/// key.
/// </summary>
[Serializable]
public class EnemyData
{
    public GameObject enemyPrefab;
    public List<Vector3> position = new List<Vector3>();
}
