/*
 * Packs the per-model JSON strings of a game save into one encrypted JSON blob, and reads it back
 * through .NET binary serialization. Save builds a dictionary of the strings and adds an encrypted
 * SHA-1 of the player info string. It then serializes the dictionary to JSON, encrypts it and
 * writes this object to one of three rotating files through SaveModel. GetObjectData writes only
 * saveCount, the version and the encrypted blob. The deserialization constructor decrypts the
 * blob, restores the strings whose keys are present and recomputes the hash, setting saveCount to
 * -1 when the hashes do not match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography;

using MiniJSON2;

[Serializable]
public class SaveFile : ISerializable
{
    public int saveCount;
    public string lastSavedVersion = "1.0";
    public string lastUsedTexture;

    public string playerInfoSaveString;
    public string serverVarsSaveString;
    public string weaponModelSaveString;
    public string stageModelSaveString;
    public string bossModelSaveString;
    public string adsModelSaveString;
    public string instantBattleModelSaveString;
    public string gameModelSaveString;
    public string narratorModelSaveString;
    public string objectiveModelSaveString;
    /// <summary>
    /// This holds the encrypted JSON only after Save has run, and GetObjectData writes whatever is
    /// here, so it must be filled before the object is serialized.
    /// </summary>
    public string masterSaveString = string.Empty;

    /// <summary>
    /// SaveModel.SaveToSaveFile reads and clears these dirty flags. They start true so the first
    /// save captures every flagged model. They are not written by GetObjectData, and the field
    /// initializers run in the deserialization constructor too, so a loaded file starts with them
    /// true again.
    /// </summary>
    public bool needToSaveServerVars = true;
    public bool needToSaveWeaponModel = true;
    public bool needToSaveBossModel = true;
    public bool needToSaveStageModel = true;
    public bool needToSaveNarratorModel = true;
    public bool needToSaveObjectiveModel = true;

    /// <summary>
    /// Used for a new game: saveCount starts at 0 and the version is the running app version.
    /// </summary>
    public SaveFile()
    {
        lastSavedVersion = GameModel.appVersion;
    }

    public SaveFile(SerializationInfo info, StreamingContext context)
    {
        saveCount = info.GetInt32("saveCount");
        lastSavedVersion = info.GetString("lastSavedVersion");
        masterSaveString = info.GetString("masterSaveString");
        // The stored blob is encrypted, so it must be decrypted before it can be parsed as a JSON
        // dictionary.
        masterSaveString = GHEncryption.SimpleDecrypt(masterSaveString);
        Dictionary<string, object> decDict = Json.Deserialize(masterSaveString) as Dictionary<string, object>;
        // Each string is restored only when its key exists, so a save written without a given key
        // leaves that field null.
        if (decDict.ContainsKey("playerInfoSaveString"))
        {
            playerInfoSaveString = GHTool.GetStringFromDict("playerInfoSaveString", decDict);
        }
        if (decDict.ContainsKey("serverVarsSaveString"))
        {
            serverVarsSaveString = GHTool.GetStringFromDict("serverVarsSaveString", decDict);
        }
        if (decDict.ContainsKey("weaponModelSaveString"))
        {
            weaponModelSaveString = GHTool.GetStringFromDict("weaponModelSaveString", decDict);
        }
        if (decDict.ContainsKey("objectiveModelSaveString"))
        {
            objectiveModelSaveString = GHTool.GetStringFromDict("objectiveModelSaveString", decDict);
        }
        if (decDict.ContainsKey("bossModelSaveString"))
        {
            bossModelSaveString = GHTool.GetStringFromDict("bossModelSaveString", decDict);
        }
        if (decDict.ContainsKey("stageModelSaveString"))
        {
            stageModelSaveString = GHTool.GetStringFromDict("stageModelSaveString", decDict);
        }
        if (decDict.ContainsKey("adsModelSaveString"))
        {
            adsModelSaveString = GHTool.GetStringFromDict("adsModelSaveString", decDict);
        }
        if (decDict.ContainsKey("instantBattleModelSaveString"))
        {
            instantBattleModelSaveString = GHTool.GetStringFromDict("instantBattleModelSaveString", decDict);
        }
        if (decDict.ContainsKey("gameModelSaveString"))
        {
            gameModelSaveString = GHTool.GetStringFromDict("gameModelSaveString", decDict);
        }
        if (decDict.ContainsKey("narratorModelSaveString"))
        {
            narratorModelSaveString = GHTool.GetStringFromDict("narratorModelSaveString", decDict);
        }
        // Save Hacker Method
        if (decDict.ContainsKey("lastUsedTexture"))
        {
            lastUsedTexture = GHTool.GetStringFromDict("lastUsedTexture", decDict);
        }
        // The hash is recomputed from the restored player info and compared with the decrypted
        // hash that Save stored. Any edit to the player info string that does not also update the
        // stored hash makes the two differ.
        string verificationTexture = GHTool.SHA1Sum(playerInfoSaveString);
        lastUsedTexture = GHEncryption.SimpleDecrypt(lastUsedTexture);
        if (lastUsedTexture.Equals(verificationTexture))
        {
		}
        else
        {
            if (GameModel.isTestMode == true)
            {
                Debug.LogError("save file is bad!!! An effing save file hacker!");
			    GameModel.instance.playerModel.SetIsSaveFileHacker();
            }
            // A count of -1 never beats the starting value in SaveModel.GetLatestSaveFile, so a
            // file that fails the check is never chosen as the latest save.
            saveCount = -1;
        }

    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("saveCount", saveCount);
        // This writes the running app version rather than the lastSavedVersion field, so every
        // file records the version that wrote it.
        info.AddValue("lastSavedVersion", GameModel.appVersion);
        info.AddValue("masterSaveString", masterSaveString);
    }

    public void Save()
    {
        Dictionary<string, object> saveDict = new Dictionary<string, object>();
        saveDict["playerInfoSaveString"] = playerInfoSaveString;
        saveDict["serverVarsSaveString"] = serverVarsSaveString;
        saveDict["weaponModelSaveString"] = weaponModelSaveString;
        saveDict["objectiveModelSaveString"] = objectiveModelSaveString;
        saveDict["bossModelSaveString"] = bossModelSaveString;
        saveDict["stageModelSaveString"] = stageModelSaveString;
        saveDict["adsModelSaveString"] = adsModelSaveString;
        saveDict["instantBattleModelSaveString"] = instantBattleModelSaveString;
        saveDict["gameModelSaveString"] = gameModelSaveString;
        saveDict["narratorModelSaveString"] = narratorModelSaveString;

        // Save Hacker
        lastUsedTexture = GHTool.SHA1Sum(playerInfoSaveString);
        lastUsedTexture = GHEncryption.SimpleEncrypt(lastUsedTexture);
        // The stored hash comes from playerInfoSaveString as it stands at this moment, so that
        // string has to be set before Save is called.
        saveDict["lastUsedTexture"] = lastUsedTexture;

        masterSaveString = Json.Serialize(saveDict);
        if (GameModel.isTestMode)
        {
            Debug.Log("masterSaveString:" + masterSaveString);
        }
        // Encryption happens after the test-mode log, so the log shows the plain JSON.
        masterSaveString = GHEncryption.SimpleEncrypt(masterSaveString);
        saveCount++;
        // The count is incremented before the slot is chosen, so saves rotate over indexes 0, 1
        // and 2. For example, a file at count 4 becomes 5 and is written to index 2.
        SaveModel.WriteSaveFile(SaveModel.GetSaveFileName(saveCount % 3), this, typeof(SaveFile));
    }
}
