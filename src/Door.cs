/*
 * Door that plays its opening animation, and half a second later its sound, at most once; open
 * records that it has already run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
[RequireComponent(typeof(Animation))]

public class Door : MonoBehaviour
{
    public string identifier = Guid.NewGuid().ToString(); 
    public bool open;


    public void OpenDoor()
    {
        if (!open)
        {
            this.GetComponent<Animation>().Play();
            this.GetComponent<AudioSource>().PlayDelayed(.5f);

             open = true;
        }            
      
    }
}
