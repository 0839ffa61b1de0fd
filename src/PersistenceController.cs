/*
 * Reads and writes three kinds of JSON file under Unity's persistent data folder: game progress
 * (an autosave plus numbered slots), settings and skin data. Each holder object is created once in
 * the constructor and reused. Loads overwrite it in place with JsonUtility.FromJsonOverwrite, so a
 * missing file leaves the current values untouched and an unreadable one resets that object. Saves
 * serialize the current object and replace the whole file. Every path comes from GenerateFilePath,
 * so all files share its folder and extension.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class PersistenceController
{
	public SaveData saveData;
    public SaveSettings saveSettings;
    public SaveSkinsData saveSkinsData;

    /// <summary>
    /// Numbered slots run from 1 to this value; Load, Save and DeleteSave silently ignore any other
    /// slot number, including 0 and negatives.
    /// </summary>
    private readonly int MAX_SAVE_SLOT = 3;

    public PersistenceController()
    {
        this.saveData = new SaveData();
        // Settings start with the screen's current resolution. Reset does not touch screenWidth or
        // screenHeight, so a failed settings load keeps this size.
        this.saveSettings = new SaveSettings(Screen.currentResolution);
        this.saveSkinsData = new SaveSkinsData();
    }

    public void AutoLoad()
    {
        this.Load(GenerateFilePath("autosave"));
    }

    public void Load(int slot)
	{
        if (slot > 0 && slot <= this.MAX_SAVE_SLOT)
        {
            this.Load(GenerateFilePath(slot.ToString()));
        }
	}

    public void LoadSettings()
    {
        String settingsFile = GenerateFilePath("settings");
        if (File.Exists(settingsFile))
        {
            try
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(settingsFile), this.saveSettings);
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
                this.saveSettings.Reset();
            }
        }
    }

    public void LoadSkinData()
    {
        String skinsDataFile = GenerateFilePath("rvfolbi");
        if (File.Exists(skinsDataFile))
        {
            try
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(skinsDataFile), this.saveSkinsData);
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
                this.saveSkinsData.Reset();
            }
        }
    }

    public void AutoSave()
    {
        this.Save(GenerateFilePath("autosave"));
    }

    public void Save(int slot)
    {
        if (slot > 0 && slot <= this.MAX_SAVE_SLOT)
        {
            this.Save(GenerateFilePath(slot.ToString()));
        }
    }

    public void SaveSettings()
    {
        String settingsFile = GenerateFilePath("settings");
        File.WriteAllText(settingsFile, JsonUtility.ToJson(this.saveSettings));
    }

    public void SaveSkinsData()
    {
        String skinsDataFile = GenerateFilePath("rvfolbi");
        File.WriteAllText(skinsDataFile, JsonUtility.ToJson(this.saveSkinsData));
    }

    public void DeleteSave(int slot)
    {
        if (slot > 0 && slot <= MAX_SAVE_SLOT)
        {
            File.Delete(GenerateFilePath(slot.ToString()));
        }
    }

    public static void DeleteAutoSave()
    {
        File.Delete(GenerateFilePath("autosave"));
    }

    private void Save(String filePath)
	{
		File.WriteAllText(filePath, JsonUtility.ToJson(this.saveData));
	}

    /// <summary>
    /// Fields missing from the JSON keep their current values, because the object is overwritten
    /// rather than replaced. On a read or parse error the data is reset to defaults, which also
    /// draws a new uniqueId.
    /// </summary>
    private void Load(String filePath)
    {
        if (File.Exists(filePath))
        {
            try 
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(filePath), this.saveData);
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
                this.saveData.Reset();
            }
        }
    }

    /// <summary>
    /// Builds persistentDataPath + "/" + file + ".ds". For example, slot 2 becomes
    /// &lt;persistentDataPath&gt;/2.ds and the autosave becomes
    /// &lt;persistentDataPath&gt;/autosave.ds.
    /// </summary>
    public static String GenerateFilePath(String file)
    {
        StringBuilder builder = new StringBuilder(Application.persistentDataPath);
        builder.Append("/");
        builder.Append(file);
        builder.Append(".ds");

        return builder.ToString();
    }
}
