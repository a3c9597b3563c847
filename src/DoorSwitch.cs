/*
 * Floor switch. When the player steps on it, it plays its press animation and sound at normal
 * pitch and opens each listed door that has a Door component and is still shut. Stepping off plays
 * the reverse animation at a lower pitch but leaves the doors open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Animation))]
public class DoorSwitch : MonoBehaviour
{
    public List<GameObject> doors= new List<GameObject>();
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag=="Player")
        {
            this.GetComponent<Animation>().Play("DoorSwitch");
            this.GetComponent<AudioSource>().pitch = 1;
            this.GetComponent<AudioSource>().Play();

            if (doors.Count>0)
            {
                
                foreach (GameObject item in doors)
                {
                    // Entries without a Door component are skipped.
                    if(item.GetComponent<Door>()&&!item.GetComponent<Door>().open)
                    item.GetComponent<Door>().OpenDoor();
                }
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
           
            this.GetComponent<Animation>().Play("DoorSwitchReverse");
            this.GetComponent<AudioSource>().pitch = 0.8f;
            this.GetComponent<AudioSource>().Play();
        }
    }

}
