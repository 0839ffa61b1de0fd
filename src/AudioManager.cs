/*
 * Plays a sound by name. Awake keeps this manager in a static field, and Play starts the first
 * listed source whose GameObject has that name; if none matches, it only logs a warning.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [Header("Sounds (named by their GameObject)")]
    public List<AudioSource> sounds;

    void Awake()
    {
        instance = this;
    }

    public void Play(string name)
    {
        AudioSource sound = sounds.Find(item => item.gameObject.name == name);

        if (sound == null)
        {
            Debug.LogWarning("Sound not found: " + name);
            return;
        }

        sound.Play();
    }
}
