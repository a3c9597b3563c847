/*
 * Asset holding settings for placing destructible props with loot. It stores prop and drop prefab
 * lists, a selected prefab index, the loot spawn height, and lists of prop labels, drop
 * percentages and loot flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "DestructibleItemSpawner", menuName = "Spawners/DestructibleItemSpawner", order = 2)]
public class ScriptableItemSpawner : ScriptableObject
{
    //Drop Item Height
    public float heigtLootSpawn;

    //Prefab selected
    public int prefabSelected;

    //Prefabs
    public List<GameObject> destructiblePropPrefab = new List<GameObject>();
    public List<GameObject> itemDropsPrefabs = new List<GameObject>();

    //Drop Information
    public List<string> numberOfProp = new List<string>();
    public List<int> dropItemPercentage = new List<int>();
    public List<bool> addLoot = new List<bool>();
}
