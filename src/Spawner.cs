/*
 * Spawns enemy prefabs around this object after a "Player"-tagged collider enters its trigger,
 * then destroys itself. On the first entry, two spawn checks and a countdown are subscribed to a
 * delegate that runs every Update. Each spawn places a batch of `waves` enemies and starts a
 * coroutine that unsubscribes both checks for the cooldown and then resubscribes them. When the
 * count cap or the timer is used up, the entering Character's canSave flag, cleared on entry, is
 * set back to true and the spawner is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Spawner : MonoBehaviour
{
    [Header("Attributes")]
    public string identifier;
    /// <summary>
    /// Seconds of spawning after the first entry; 0 selects the quantity-only mode handled by
    /// QuantitySpawnMethod.
    /// </summary>
    public float activeTime;
    /// <summary>
    /// Cap on total enemies; when activeTime is positive, 0 means only the timer ends spawning.
    /// </summary>
    public int maxQuantity;
    public float cooldownSpawner;
    /// <summary>
    /// Number of enemies placed per spawn call.
    /// </summary>
    public int waves;
    public float spawnerRadius;
    [Header("Prefab list")]
    public List<GameObject> enemyPrefab = new List<GameObject>();
    [Header("Spawner Info")]
    [SerializeField] float currentTime;
    [SerializeField] int spawned;
    private delegate void CanDo();
    CanDo thingsCanDo;
    Character characterTarget;
    private void Awake()
    {
        // The countdown starts from the serialized activeTime.
        currentTime = activeTime;
    }
    private void Update()
    {
        thingsCanDo?.Invoke();
    }
    public void setAttributes(string identifier, float activeTime, int maxQuantity, float cooldownSpawner, int waves, float spawnerRadius)
    {
        this.identifier = identifier;
        this.activeTime = activeTime;
        this.maxQuantity = maxQuantity;
        this.cooldownSpawner = cooldownSpawner;
        // Zero waves becomes 1, so each spawn call places at least one enemy.
        if (waves == 0)
        {
            this.waves = 1;
        }
        else
        {
            this.waves = waves;
        }
        this.spawnerRadius = spawnerRadius;
    }
    public void AddEnemy(GameObject enemy)
    {
        enemyPrefab.Add(enemy);
    }
    private void CalcTime()
    {
        if (currentTime >= 0)
        {
            currentTime -= Time.deltaTime;
        }
    }
    private void SpawnTimeMethod()
    {
        if (activeTime > 0 && maxQuantity > 0)
        {
            // The whole next batch must fit under the cap: with waves 3 and maxQuantity 10,
            // batches bring spawned to 3, 6 and 9, then 9+3=12 exceeds 10 and the spawner ends
            // with 9 enemies.
            if (spawned + waves <= maxQuantity && currentTime > 0)
            {
                SpawnEnemy();
            }
            else
            {
                characterTarget.canSave = true;
                Destroy(gameObject);
            }
        }
        else if (activeTime > 0 && maxQuantity == 0)
        {
            if (currentTime > 0)
            {
                SpawnEnemy();
            }
            else
            {
                characterTarget.canSave = true;
                Destroy(gameObject);
            }
        }
    }
    private void QuantitySpawnMethod()
    {
        if (maxQuantity > 0 && activeTime == 0)
        {
            Debug.Log("El personaje esta dentro :D");
            if (spawned + waves <= maxQuantity)
            {
                SpawnEnemy();
            }
            else
            {
                characterTarget.canSave = true;
                Destroy(gameObject);
            }
        }
    }
    private void SpawnEnemy()
    {
        for (int i = 0; i < waves; i++)
        {
            // Random point within spawnerRadius, laid onto the horizontal X/Z plane around the
            // spawner.
            Vector2 randomPos = Random.insideUnitCircle * spawnerRadius;
            GameObject enemy = Instantiate(enemyPrefab[Random.Range(0, enemyPrefab.Count)],
                transform.position + new Vector3(randomPos.x, 0, randomPos.y),
                transform.rotation);
            enemy.GetComponent<Enemy>().identifier = "";
            spawned++;
        }
        StartCoroutine(SpawnCooldown(cooldownSpawner));
    }
    IEnumerator SpawnCooldown(float cooldownSpawner)
    {
        // Removing the checks before waiting stops later Updates from spawning during the
        // cooldown; CalcTime stays subscribed, so the timer keeps running.
        thingsCanDo -= SpawnTimeMethod;
        thingsCanDo -= QuantitySpawnMethod;
        yield return new WaitForSeconds(cooldownSpawner);
        thingsCanDo += QuantitySpawnMethod;
        thingsCanDo += SpawnTimeMethod;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Debug.Log("Entramos en el collider");
            // This flag keeps the checks and the timer from being added again on each entry.
            if (canSusbcribe)
            {
                thingsCanDo += QuantitySpawnMethod;
                thingsCanDo += SpawnTimeMethod;
                thingsCanDo += CalcTime;
                canSusbcribe = false;
            }
            characterTarget = other.GetComponent<Character>();
            // Blocks saving while the player is inside the trigger, until the spawner finishes.
            characterTarget.canSave = false;
        }
    }
    /// <summary>
    /// It is only ever set to false, so the subscription happens once in the spawner's lifetime.
    /// </summary>
    bool canSusbcribe = true;
}
