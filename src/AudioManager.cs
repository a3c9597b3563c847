/*
 * Plays named sound effects from lists of Sound entries filled in the Inspector. Awake gives every
 * entry in all seven lists its own AudioSource on this GameObject and copies the entry's settings
 * into it, so the play and stop methods only work once Awake has run. Lookups go by name with
 * Array.Find, which returns the first entry whose name matches, so an entry whose name repeats an
 * earlier one is never found. Callers either name a sound from the general list, or pass one of
 * the lists to play a chosen or random entry, optionally at a random pitch.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    [Range(0, 1)]
    public float volume = 1;
    [Range(0, 2)]
    public float pitch = 1;

    public bool loop;

    /// <summary>
    /// At 0 the clip plays fully 2D; at 1 it plays fully 3D, fading between minDistance and
    /// maxDistance.
    /// </summary>
    [Range(0, 1)]
    public float spatialBlend;
    public AudioRolloffMode rolloffMode;
    public float minDistance = 1;
    public float maxDistance = 500;

    /// <summary>
    /// Set by Awake and null before then, so playing an entry earlier throws.
    /// </summary>
    [HideInInspector]
    public AudioSource source;
}



public class AudioManager : MonoBehaviour
{
    [Header("Sounds List")]
    public Sound[] sounds;
    public Sound[] footstepSounds;
    public Sound[] enemyfootstepSounds;
    public Sound[] enemyHitsSounds;
    public Sound[] enemySwordSounds;
    public Sound[] woodImpactSounds;
    public Sound[] bossfootstepSounds;

    [Header("Pitch Parameters")]
    [SerializeField] float minPitch = 0.8f, maxPitch = 1.2f;


    /// <summary>
    /// Each list has the same setup loop; a Sound placed in a list without such a loop keeps a null
    /// source.
    /// </summary>
    private void Awake()
    {
        foreach (Sound link in sounds)
        {
            // Every call adds one more AudioSource, so each entry can play at the same time as the
            // others.
            link.source = gameObject.AddComponent<AudioSource>();

            link.source.clip = link.clip;
            link.source.volume = link.volume;
            link.source.pitch = link.pitch;
            link.source.loop = link.loop;
            link.source.spatialBlend = link.spatialBlend;
            link.source.rolloffMode = link.rolloffMode;
            link.source.minDistance = link.minDistance;
            link.source.maxDistance = link.maxDistance;
        }


        foreach (Sound link in footstepSounds)
        {
            link.source = gameObject.AddComponent<AudioSource>();

            link.source.clip = link.clip;
            link.source.volume = link.volume;
            link.source.pitch = link.pitch;
            link.source.loop = link.loop;
            link.source.spatialBlend = link.spatialBlend;
            link.source.rolloffMode = link.rolloffMode;
            link.source.minDistance = link.minDistance;
            link.source.maxDistance = link.maxDistance;
        }


        foreach (Sound link in enemyfootstepSounds)
        {
            link.source = gameObject.AddComponent<AudioSource>();

            link.source.clip = link.clip;
            link.source.volume = link.volume;
            link.source.pitch = link.pitch;
            link.source.loop = link.loop;
            link.source.spatialBlend = link.spatialBlend;
            link.source.rolloffMode = link.rolloffMode;
            link.source.minDistance = link.minDistance;
            link.source.maxDistance = link.maxDistance;
        }


        foreach (Sound link in enemyHitsSounds)
        {
            link.source = gameObject.AddComponent<AudioSource>();

            link.source.clip = link.clip;
            link.source.volume = link.volume;
            link.source.pitch = link.pitch;
            link.source.loop = link.loop;
            link.source.spatialBlend = link.spatialBlend;
            link.source.rolloffMode = link.rolloffMode;
            link.source.minDistance = link.minDistance;
            link.source.maxDistance = link.maxDistance;
        }


        foreach (Sound link in enemySwordSounds)
        {
            link.source = gameObject.AddComponent<AudioSource>();

            link.source.clip = link.clip;
            link.source.volume = link.volume;
            link.source.pitch = link.pitch;
            link.source.loop = link.loop;
            link.source.spatialBlend = link.spatialBlend;
            link.source.rolloffMode = link.rolloffMode;
            link.source.minDistance = link.minDistance;
            link.source.maxDistance = link.maxDistance;
        }



        foreach (Sound link in woodImpactSounds)
        {
            link.source = gameObject.AddComponent<AudioSource>();

            link.source.clip = link.clip;
            link.source.volume = link.volume;
            link.source.pitch = link.pitch;
            link.source.loop = link.loop;
            link.source.spatialBlend = link.spatialBlend;
            link.source.rolloffMode = link.rolloffMode;
            link.source.minDistance = link.minDistance;
            link.source.maxDistance = link.maxDistance;
        }


        foreach (Sound link in bossfootstepSounds)
        {
            link.source = gameObject.AddComponent<AudioSource>();

            link.source.clip = link.clip;
            link.source.volume = link.volume;
            link.source.pitch = link.pitch;
            link.source.loop = link.loop;
            link.source.spatialBlend = link.spatialBlend;
            link.source.rolloffMode = link.rolloffMode;
            link.source.minDistance = link.minDistance;
            link.source.maxDistance = link.maxDistance;
        }
    }

    //Plays a normal sound effect
    public void PlaySFX(string name)
    {
        // Searches only the general sounds list; entries in the other lists are reached only
        // through the methods that take a list.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.Log("Sound: " + name + " not found");
            return;
        }
        s.source.Play();
    }

    //Plays a normal sound effect, except at a position in 3D Space
    public void PlaySFXAtPosition(string name, Vector3 position)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.Log("Sound: " + name + " not found");
            return;
        }
        // PlayClipAtPoint plays the clip on a temporary object at the position, which Unity
        // removes when it finishes; the entry's own source only supplies the clip.
        AudioSource.PlayClipAtPoint(s.source.clip, position);
    }


    //Stops an audio file from playing
    public void StopSFX(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        // Stops only a sound that is currently playing; a found but silent sound also takes the
        // else branch and logs.
        if (s != null && s.source.isPlaying)
        {
            s.source.Stop();
        }
        else
        {
            Debug.Log("Sound: " + name + " not found");
            return;
        }
    }

    //Plays a SFX and with a random pitch from a defined range
    public void PlayRandomPicthSFX(string name, Sound[] soundList)
    {
        // soundList should be one of this component's seven lists, since only their entries get
        // sources in Awake.
        Sound s = Array.Find(soundList, sound => sound.name == name);
        if (s == null)
        {
            Debug.Log("Sound: " + name + " not found");
            return;
        }

        float rndPitch = UnityEngine.Random.Range(minPitch, maxPitch);
        // The new pitch stays on the source, so later plain Play calls on this entry reuse it
        // until another roll replaces it.
        s.source.pitch = rndPitch;
        s.source.Play();
    }

    //Same as the other random pitch method, except this one plays 3D sound
    public void PlayRandomPicthSFX(string name, Sound[] soundList, Vector3 position)
    {
        // Pitch is rolled and stored on the source as in the 2D overload, while playback goes
        // through PlayClipAtPoint at the position.
        Sound s = Array.Find(soundList, sound => sound.name == name);
        if (s == null)
        {
            Debug.Log("Sound: " + name + " not found");
            return;
        }

        float rndPitch = UnityEngine.Random.Range(minPitch, maxPitch);
        s.source.pitch = rndPitch;
        AudioSource.PlayClipAtPoint(s.source.clip, position);
    }



    //Plays a random sound in a sound list (2D), pitch parameter is in case i want to have random plitching
    public void PlayRandomSFX(Sound[] soundList, bool pitch)
    {
        // The int overload of Random.Range excludes its upper bound, so a list of 4 gives an index
        // from 0 to 3.
        int rndInt = UnityEngine.Random.Range(0, soundList.Length);

        // An empty slot in the array means nothing plays this call.
        if (soundList[rndInt] == null)
        {
            Debug.Log("Sound at index " + rndInt + " not found");
            return;
        }

        if (pitch)
        {
            // Looks the chosen entry up again by name, so if two entries share a name the first
            // one plays, not necessarily the one at rndInt.
            PlayRandomPicthSFX(soundList[rndInt].name, soundList);
        }
        else
        {
            soundList[rndInt].source.Play();
        }       
    }


    //Plays a random sound in a sound list (3D)
    public void PlayRandomSFX(Sound[] soundList, Vector3 position, bool pitch)
    {
        int rndInt = UnityEngine.Random.Range(0, soundList.Length);

        if (soundList[rndInt] == null)
        {
            Debug.Log("Sound at index " + rndInt + " not found");
            return;
        }

        if (pitch)
        {
            PlayRandomPicthSFX(soundList[rndInt].name, soundList, position);
        }
        else
        {
            AudioSource.PlayClipAtPoint(soundList[rndInt].source.clip, position);
        }
    }

}
