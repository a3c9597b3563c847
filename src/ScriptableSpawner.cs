/*
 * Asset storing an enemy spawner's configuration: the spawner prefab and candidate enemy prefabs
 * with per-prefab spawn flags. It also holds the selected type as both an index and a name, plus
 * timing, quantity, radius and wave settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "EnemySpawner", menuName = "Spawners/EnemySpawner", order = 1)]
public class ScriptableSpawner : ScriptableObject
{
    //Saves path prefab
    public GameObject spawnerPrefab;
    
    //Enemies
    public List<GameObject> enemyPrefab = new List<GameObject>();
    public List<bool> spawnPrefab = new List<bool>();
    
    //Spawner type selected
    public int indexType;
    public string stringType;

    //Spawner edits to choose basic
    public float activeTime;
    public int maxQuantity;
    public float cooldownSpawner;
    public float minRandomQuanity;
    public float maxRandomQuanitty;
    public float minCooldownSpawner;
    public float maxCooldownSpawner;
    public float spawnerRadius;
    public int waves;
}
