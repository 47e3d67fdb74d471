/*
 * Plays one short game sound at a time through a single persistent AudioSource. The Instance
 * property finds the object named SoundEffect, or creates it from a Resources prefab and keeps it
 * across scene loads. Play stops whatever is sounding and starts a coroutine that loads the
 * matching clip from Resources/Audio, resets the source settings and plays it unless isMute is
 * set. isMute comes from the SoundOn preference, where a stored 1 means muted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundEffect : MonoBehaviour
{
    private static float timeOfSound = 0f;    

    public AudioSource _audio;

    public static bool isMute = false;

    private static SoundEffect instance;
    /// <summary>
    /// Every access runs GameObject.Find. The prefab is instantiated only when no object with that
    /// name exists, and it is renamed so later lookups find it instead of creating another. When
    /// the object is found, the instance cached at creation is returned.
    /// </summary>
    public static SoundEffect Instance
    {
        get
        {
            GameObject obj = GameObject.Find("SoundEffect");
            if (obj == null)
            {
                isMute = PlayerPrefs.GetInt("SoundOn", 0) == 1;
                obj = (GameObject)GameObject.Instantiate(Resources.Load("SoundEffect"));
                obj.name = "SoundEffect";
                obj.transform.localPosition = Vector3.zero;
                instance = obj.GetComponent<SoundEffect>();
                instance._audio = obj.GetComponent<AudioSource>();
                // Keeps the audio object, and with it the cached instance, alive through scene
                // changes.
                DontDestroyOnLoad(instance.gameObject);
            }

            return instance;
        }
    }

    /// <summary>
    /// Re-reads the preference whenever a SoundEffect component awakes, including the one that
    /// Instance creates.
    /// </summary>
    void Awake()
    {
        isMute = PlayerPrefs.GetInt("SoundOn", 0) == 1;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every clip shares the one AudioSource, so stopping first makes a new sound cut off the
    /// previous one. A Sound value without a case only stops playback.
    /// </summary>
    public static float Play(Sound soundName)
    {
        if (Instance != null)
        {
            if (Instance != null && Instance._audio != null)
                Instance._audio.Stop();

            switch (soundName)
            {
                case Sound.click:
                    Instance.StartCoroutine(Instance.Click());
                    break;
                case Sound.bamboo:
                    Instance.StartCoroutine(Instance.Bamboo());
                    break;
                case Sound.circle:
                    Instance.StartCoroutine(Instance.Circle());
                    break;
                case Sound.greendragon:
                    Instance.StartCoroutine(Instance.GreenDragon());
                    break;
                case Sound.reddragon:
                    Instance.StartCoroutine(Instance.RedDragon());
                    break;
                case Sound.whitedragon:
                    Instance.StartCoroutine(Instance.WhiteDragon());
                    break;
                case Sound.badtile:
                    Instance.StartCoroutine(Instance.BadTile());
                    break;
                case Sound.character:
                    Instance.StartCoroutine(Instance.Character());
                    break;
                case Sound.season:
                    Instance.StartCoroutine(Instance.Season());
                    break;
                case Sound.wind:
                    Instance.StartCoroutine(Instance.Wind());
                    break;
                case Sound.sleeping:
                    Instance.StartCoroutine(Instance.Sleeping());
                    break;
            }
        }
        return timeOfSound;
    }

    /// <summary>
    /// Silences the current clip. Like Play, it creates the audio object if none exists yet.
    /// </summary>
    public static void Stop()
    {
        if (Instance != null && Instance._audio != null)
            Instance._audio.Stop();
    }

    /// <summary>
    /// The source is shared by all clips, so every clip coroutine reapplies these settings. Volume
    /// returns to 1, and ignoreListenerVolume makes playback independent of the AudioListener
    /// volume.
    /// </summary>
    public void setAudioDefaults()
    {
        _audio.loop = false;
        _audio.volume = 1f;
        _audio.bypassEffects = false;
        _audio.ignoreListenerVolume = true;
        _audio.dopplerLevel = 0;
        _audio.rolloffMode = AudioRolloffMode.Linear;
        _audio.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
    }

    System.Collections.IEnumerator Click()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/click");
        setAudioDefaults();
        // Must follow setAudioDefaults, which would otherwise reset the volume to 1; the click
        // plays at half volume.
        _audio.volume = 0.5f;
        
        // When muted, the clip is still assigned but not played.
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }

    /// <summary>
    /// The other clip coroutines take the same steps with their own clip under Audio/ and keep full
    /// volume.
    /// </summary>
    System.Collections.IEnumerator Bamboo()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/bamboo-tile");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }

    System.Collections.IEnumerator Circle()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/circle-tile");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }
    System.Collections.IEnumerator Character()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/character-tile");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }
    System.Collections.IEnumerator Wind()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/wind-tile");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }
    System.Collections.IEnumerator Season()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/season-tile");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }

    System.Collections.IEnumerator GreenDragon()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/green-dragon");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }
    System.Collections.IEnumerator RedDragon()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/red-dragon");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }
    System.Collections.IEnumerator WhiteDragon()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/white-dragon");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }

    /// <summary>
    /// Played, like the rest, only after Play has stopped the previous sound on the shared source.
    /// </summary>
    System.Collections.IEnumerator BadTile()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/bad-tile");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }

    System.Collections.IEnumerator Sleeping()
    {
        _audio.clip = (AudioClip)Resources.Load("Audio/sleeping");
        setAudioDefaults();
        if(!isMute)
        _audio.Play();
        yield return new WaitForSeconds(timeOfSound);
    }
    
}
