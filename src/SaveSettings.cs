/*
 * Serializable audio, language, quality and display settings. Reset restores the defaults (both
 * volumes 0, "en", quality 3, fullscreen) but leaves the screen size, which only the constructor
 * sets from the given resolution.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveSettings
{
    public float musicVolume;
    public float soundVolume;
    public String language;
    public int quality;
    public int screenWidth;
    public int screenHeight;
    public bool fullScreen;
    public SaveSettings(Resolution currentResolution)
    {
        this.Reset();

        this.screenWidth = currentResolution.width;
        this.screenHeight = currentResolution.height;
    }

    public void Reset()
    {
        this.musicVolume = 0f;
        this.soundVolume = 0f;
        this.language = "en";
        this.quality = 3;
        this.fullScreen = true;
    }
}
