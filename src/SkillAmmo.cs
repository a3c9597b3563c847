/*
 * Pickup that gives the player amountSpell charges of its chosen skill on touch, plays the
 * SkillAmmo sound instead of the potion sound, and removes itself.
 */
using UnityEngine;

public class SkillAmmo : Item
{

        public enum SkillType
        {
            LightBlast, EnergyShield
        }
        [SerializeField] private SkillType skillType;

        /// <summary>
        /// The charge count is this separate int, not Item's float amount.
        /// </summary>
        [SerializeField] private int amountSpell = 3;

        void OnTriggerEnter(Collider other)
        {
            if(other.tag == "Player")
            {
                other.gameObject.GetComponent<Character>().AddAmmo(skillType, amountSpell);
                PlaySFX();
                Destroy(gameObject);
            }
        }
        protected override void PlaySFX()
        {
            var audioManager = FindObjectOfType<AudioManager>();
            audioManager.PlaySFXAtPosition("SkillAmmo", transform.position);
        }

}
