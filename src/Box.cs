using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Breakable crate that spawns a broken prop and at most one loot item picked by weighted chance.
/// </summary>
public class Box : MonoBehaviour
{   
    [Header("Box settings")]
    [SerializeField] float heightSpawn = 0.042f;
    [SerializeField] GameObject brokenProp;

    [Header("Prefab list")]
    [SerializeField] List<DropAux> itemPool = new List<DropAux>();
    [HideInInspector] List<DropAux> auxItemPool = new List<DropAux>();
    
    //Sets heightSpawn when call box
    public void SetAttributes(
        float heightSpawn
    )
    {
        this.heightSpawn = heightSpawn;
    }

    //Add lootItem
    public void AddItem(int dropPercentage, GameObject item)
    {
        var drop = new DropAux(dropPercentage, item);
        itemPool.Add(drop);
    }


    //Check is hited, and send to drop method
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Attack")
        {
            // The broken prop is placed 0.082 below the crate's pivot.
            Instantiate(brokenProp, 
                new Vector3(transform.position.x, transform.position.y - .082f, transform.position.z),
                brokenProp.transform.rotation);
            Drop();
            // Collider is disabled so further hits in the same frame cannot drop loot again before
            // Destroy takes effect.
            GetComponent<Collider>().enabled = false;
            var audioManager = FindObjectOfType<AudioManager>();
            audioManager.PlayRandomSFX(audioManager.woodImpactSounds, transform.position, true);
            Destroy(gameObject);
        }
    }

    //Check Loot and drop itemLoot in box
    void Drop()
    {
        var item = LootItem();
        if(item != null)
        {
            Instantiate(item, new Vector3(transform.position.x, transform.position.y + heightSpawn, transform.position.z), transform.rotation);
        }
    }

    //Set Probability of drop
    GameObject LootItem()
    {

        setAuxList();
        // Weighted roll: weights 10 and 30 give number in 0..39; 0..9 picks the first, 10..39 the
        // second.
        var percentageSum = auxItemPool.Sum(Item => Item.dropPercentage);
        var max = 0;
        // int Range excludes the maximum, so each item gets as many numbers as its weight.
        int number = Random.Range(0, percentageSum);
        for (int i = 0; i < auxItemPool.Count; i++)
        {
            max += auxItemPool[i].dropPercentage;
            if(number < max)
                return auxItemPool[i].item;
        }
        // Reached only when the pool is empty or every weight is zero, since the last cumulative
        // total equals the sum.
        return null;
    }


    void setAuxList()
    {
        auxItemPool.Clear();
        for (int i = 0; i < itemPool.Count; i++)
        {
            auxItemPool.Add(itemPool[i]);
        }

        // Sorted ascending by weight; the source list keeps its order.
        auxItemPool = auxItemPool.OrderBy(o => o.dropPercentage).ToList();
    }

    
}

[System.Serializable]
public class DropAux
{

    public DropAux(int dropPercentage, GameObject item)
    {
        this.dropPercentage = dropPercentage;
        this.item = item;
    }
        
    public int dropPercentage;
    public GameObject item;
}
