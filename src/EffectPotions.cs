/*
 * Pickup that picks one of four effects at random when the player touches it. It passes that
 * effect's strength and duration to the character's ApplyEffect, then plays the potion sound and
 * removes itself.
 */
using UnityEngine;

public class EffectPotions : Item
{
    public enum Effect
    {
        AddDamage,
        AddDefense,
        ReduceDamage,
        ReduceSpeed
    }

    [SerializeField] private float durationAddDamage = 10;
    [SerializeField] private float durationAddDefense = 10;
    [SerializeField] private float durationRemoveDamage = 10;
    [SerializeField] private float durationRemoveSpeed = 10;
    [SerializeField] private float amountAddDamage = 1.5f;
    [SerializeField] private float amountAddDefense = 0.5f;
    [SerializeField] private float amountRemoveDamage = 0.75f;
    [SerializeField] private float amountRemoveSpeed = 0.8f;
    
    private Effect effectType;
    
    /// <summary>
    /// Repeats Item's Animator setup, because Item.Start is private and not virtual.
    /// </summary>
    void Start()
    {
        var anim = GetComponent<Animator>();
        anim.SetFloat("RotationSpeed", rotationSpeed);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            // The int Range excludes 4, so the roll is 0 to 3. That gives one value per enum
            // member in declared order, each with equal chance.
            effectType = (Effect)Random.Range(0,4);

            var character = other.gameObject.GetComponent<Character>();

            switch (effectType)
            {
                case Effect.AddDamage:
                    // amount, inherited from Item, is overwritten here, so a value set through
                    // AddAttributes never reaches ApplyEffect for these potions.
                    amount = amountAddDamage;
                    character.ApplyEffect(effectType, amount, durationAddDamage);
                    break;
                case Effect.AddDefense:
                    amount = amountAddDefense;
                    character.ApplyEffect(effectType, amount, durationAddDefense);
                    break;
                case Effect.ReduceDamage:
                    amount = amountRemoveDamage;
                    character.ApplyEffect(effectType, amount, durationRemoveDamage);
                    break;
                case Effect.ReduceSpeed:
                    amount = amountRemoveSpeed;
                    character.ApplyEffect(effectType, amount, durationRemoveSpeed);
                    break;
            }
            PlaySFX();
            Destroy(gameObject);
        }
    }
}
