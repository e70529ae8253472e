/*
 * Owns the current SaveFile, gathers each model's JSON into it, and reads and writes save files
 * with BinaryFormatter under a platform-dependent folder. LoadGame picks the newest of three
 * rotating files or starts a new one, then pushes currency counts to the UI and selects the last
 * stage. Models mark their data dirty through the SetNeedToSave methods. SaveToSaveFile refreshes
 * the flagged models only when their flags are set, and refreshes the player info, ads, instant
 * battle and game model strings on every call. A coroutine started in Awake calls
 * GameModel.SaveGame every two minutes.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SaveModel : MonoBehaviour
{	
	/// <summary>
	/// This is the number of rotating save files. SaveFile.Save picks its slot with saveCount % 3,
	/// so that divisor has to match this count.
	/// </summary>
	private const int SAVEFILE_COUNT = 3;
    public DateTime lastTimeElapsedUpdateTime;
    public bool promptCopyRegularSaveFiles = false;
    private SaveFile currentSaveFile = null;

    #region MonoBehaviour

    private void Awake()
    {
        // Started in Awake so the auto-save loop runs for the life of this component.
        StartCoroutine(AutoSaveLoop());
    }

    #endregion MonoBehaviour

    public void SaveToSaveFile()
    {
        // No saving happens at all until GameModel reports the game as loaded.
        if (!GameModel.instance.isGameLoaded)
        {
            return;
        }

        if (currentSaveFile.needToSaveServerVars)
        {
            // Each flag is cleared before its model is serialized, so a later SetNeedToSave call
            // marks it dirty again for the next save.
            currentSaveFile.needToSaveServerVars = false;
            currentSaveFile.serverVarsSaveString = GameModel.instance.serverVars.GetJSONString();
        }
        if (currentSaveFile.needToSaveWeaponModel)
        {
            currentSaveFile.needToSaveWeaponModel = false;
            currentSaveFile.weaponModelSaveString =GameModel.instance.weaponModel.GetJSONString();
        }
        if (currentSaveFile.needToSaveBossModel)
        {
            currentSaveFile.needToSaveBossModel = false;
            currentSaveFile.bossModelSaveString = GameModel.instance.bossModel.GetJSONString();
        }
        if (currentSaveFile.needToSaveStageModel)
        {
            currentSaveFile.needToSaveStageModel = false;
            currentSaveFile.stageModelSaveString =GameModel.instance.stageModel.GetJSONString();
        }
        if (currentSaveFile.needToSaveObjectiveModel)
        {
            currentSaveFile.needToSaveObjectiveModel = false;
            currentSaveFile.objectiveModelSaveString = GameModel.instance.objectiveModel.GetJSONObjectives();
        }
        if (currentSaveFile.needToSaveNarratorModel)
        {
            currentSaveFile.narratorModelSaveString = GameModel.instance.narratorModel.GetJSONString();
        }
        // These strings are rebuilt on every save. Player info has to be current at this point
        // because Save hashes it.
        currentSaveFile.playerInfoSaveString = GameModel.instance.playerModel.playerInfo.GetJSONString();
        currentSaveFile.adsModelSaveString = AdsModel.instance.GetJSONString();
        currentSaveFile.instantBattleModelSaveString = GameModel.instance.instantBattleModel.GetJSONString();
        currentSaveFile.gameModelSaveString = GameModel.instance.GetJSONString();
        // Save encrypts the collected strings and writes them to the next rotating file.
        currentSaveFile.Save();
	}	

    public void SetNeedToSaveServerVars()
    {
        // Calls made before LoadGame has created a save file are ignored, since there is no flag
        // to set yet.
        if (currentSaveFile == null)
        {
            return;
        }
        currentSaveFile.needToSaveServerVars = true;
    }

    public void SetNeedToSaveWeaponModel()
    {
        if (currentSaveFile == null)
        {
            return;
        }
        currentSaveFile.needToSaveWeaponModel = true;
    }

    public void SetNeedToSaveBossModel()
    {
        if (currentSaveFile == null)
        {
            return;
        }
        currentSaveFile.needToSaveBossModel = true;
    }

    public void SetNeedToSaveStageModel()
    {
        if (currentSaveFile == null)
        {
            return;
        }
        currentSaveFile.needToSaveStageModel = true;
    }

    public void SetNeedToSaveObjectiveModel()
    {
        if (currentSaveFile == null)
        {
            return;
        }
        currentSaveFile.needToSaveObjectiveModel = true;
    }

    public void LoadGame()
    {
        // Returns the file already held if there is one; otherwise it returns the newest file on
        // disk.
        currentSaveFile = GetLatestSaveFile();
        if (currentSaveFile == null)
        {
            Debug.Log("No Save File Found, Creating new save file as new game");
            // A new file starts with saveCount 0, so its first save goes to slot 1.
            currentSaveFile = new SaveFile();
        }
        PlayScene playScene = PlayScene.instance;

        lastTimeElapsedUpdateTime = GameModel.instance.GetCurrentUTCDateTime();	
        
        // Each UI delegate is invoked only when something has subscribed, and it receives the
        // current coins, diamonds or revives.
        if (GameModel.updateCoinsDelegate != null)
            GameModel.updateCoinsDelegate(GameModel.instance.playerModel.playerInfo.GetCoins());
        if (GameModel.updateDiamondsDelegate != null)
            GameModel.updateDiamondsDelegate(GameModel.instance.playerModel.playerInfo.GetDiamonds());
        if (GameModel.updateHeartsDelegate != null)
            GameModel.updateHeartsDelegate(GameModel.instance.playerModel.playerInfo.GetRevives());
        // PlayScene.instance must already exist here, because SelectStage is called on it
        // directly.
        playScene.SelectStage(GameModel.instance.playerModel.playerInfo.lastSelectedStage);
        GameModel.instance.playerModel.UpdateCoinsRate();

    }
    		
    // Returns the filename of the save file
    public static string GetSaveFileName(int iIndex)
    {
        // Builds the file name from a fixed prefix, the slot index and the .adat extension; for
        // example, slot 2 gives a name ending in _2.adat.
        return "BEAT_THE_BOSS_3_SAVE_" + iIndex + ".adat";
    }

    public SaveFile GetLatestSaveFile()
    {
        // The disk is scanned only once. After a file is held, later calls return it unchanged.
        if (currentSaveFile == null)
        {
            int latestSaveCount = 0;
            int savefileIndex = 0;
            for (int i = 0; i < SAVEFILE_COUNT; ++i)
            {
                SaveFile savefile = ReadSaveFile(GetSaveFileName(i), typeof(SaveFile)) as SaveFile;
                // Keeps the file with the highest saveCount. The comparison is strict and starts
                // at 0, so files with count 0 or -1 are never chosen, and on a tie the lower index
                // wins. For example, counts 7, 8 and 6 select slot 1.
                if (savefile != null && savefile.saveCount > latestSaveCount)
                {
                    savefileIndex = i;
                    latestSaveCount = savefile.saveCount;
                    currentSaveFile = savefile;
                }
            }
            if (currentSaveFile == null)
            {
                if (GameModel.isTestMode)
                    print("No save file founded, creating a new master save file. It's a new game! ");
            }
            else
            {
                if (GameModel.isTestMode)
                    print("Loading save file:" + GetSaveFileName(savefileIndex) + ", save count:" + currentSaveFile.saveCount);
            }
        }

        // Null when no file on disk had a positive save count.
        return currentSaveFile;        
    }

	public string SaveAndPrintStats()
	{
		// Returns an empty string without saving or printing anything.
		return string.Empty;
	}
	
	//------------------------------------------------
	//	To serialize our objects to and from files
	//------------------------------------------------
	
	//
	public static string GetDocumentPath()
	{
		string documentPath = string.Empty;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			// Get the path where our save files will be saved. it will be @ /<device_store>/Android/data/<bundle_id>/files/Documents/
			string rootPath = Application.persistentDataPath; 
			// The slash type on android is wrong, we have to replace it.
			documentPath = rootPath.Replace(".apk", "/Documents/");
			documentPath = documentPath.Replace("app","");
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Get the path where our save files will be saved. it will be @ /var/mobile/Applications/<unique_apps_id>/Documents/
			documentPath = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
            // On iOS the path is built by trimming five characters from the end of
            // persistentDataPath, cutting back to the last slash that remains, and appending
            // /Documents/. For a path ending in /ID/Documents, this gives /ID/Documents/.
            documentPath = documentPath.Substring(0, documentPath.LastIndexOf('/')) + "/Documents/"; 
		}
		else // Else, we can put it anywhere
		{
            // The path is empty in the editor, and also on any other platform because it starts
            // empty, so file names resolve against the process's working directory.
            if (Application.isEditor == true)  documentPath = "";
        }
        return documentPath;
	}	
	
	// Write our object to file using serialization
	public static void WriteSaveFile(string filename, object iSaveData, Type iFileType)
	{
		string savePath = GetDocumentPath () + filename;
		// FileMode.Create creates the file or truncates an existing one. Errors while opening it
		// are not caught here and reach the caller.
		FileStream dataStream = new FileStream(savePath,FileMode.Create);
		
		BinaryFormatter converter = new BinaryFormatter();
		
		// Try and convert it to a stream of bytes...
		try
		{
			// Only SerializationException is caught and logged. Any other exception propagates
			// after the finally block closes the stream.
			converter.Serialize (dataStream, iSaveData);
		}
		catch (SerializationException e)
		{
			Debug.LogError ("GH: Failed to serialize. Reason: " + e.Message); 
		}
		finally
		{
			dataStream.Close();
		}
	}
	
	// Read our object
	public static object ReadSaveFile(string filename, Type iFileType)
	{
		object returnObj = null;
        string saveFilePath = GetDocumentPath() + filename;
		
		// A missing file yields null rather than an error, and GetLatestSaveFile treats that as an
		// empty slot.
		if(!File.Exists(saveFilePath))
        {  
			return returnObj;
        }
		
		Stream dataStream = File.Open (saveFilePath, FileMode.Open, FileAccess.Read);
		
		BinaryFormatter converter = new BinaryFormatter();
		// The binder limits which type the stream may name, as implemented in SaveFileBinder.
		converter.Binder = new SaveFileBinder();
		try
		{
			// Any failure, including a rejection by the binder or a corrupt file, is logged, and
			// the method returns null.
			returnObj = converter.Deserialize (dataStream);
		}
		catch(Exception e)
		{
			Debug.LogError("GH:Failed to deserialize. Reason: " + e.Message);
		}
		finally
		{
			dataStream.Close();
		}
		
		return returnObj;
	}

	// Only allows the save file type to be read back from disk
	private sealed class SaveFileBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Matches on the full type name only and ignores assemblyName. Any other name throws,
			// and ReadSaveFile catches that exception.
			if (typeName == typeof(SaveFile).FullName)
			{
				return typeof(SaveFile);
			}
			throw new SerializationException("Unexpected type in save file: " + typeName);
		}
	}

    public void LoadDefaultLanguage()
    {
        SystemLanguage systemLang = Application.systemLanguage;
        // English is the fallback for any system language not listed below.
        Language language = Language.English;
        if (systemLang == SystemLanguage.Chinese)
        {
            language = Language.ChineseSimp;
        }
        else if (systemLang == SystemLanguage.Japanese)
        {
            language = Language.Japanese;
        }
        else if (systemLang == SystemLanguage.Swedish)
        {
            language = Language.Swedish;
        }
        else if (systemLang == SystemLanguage.French)
        {
            language = Language.French;
        }
        else if (systemLang == SystemLanguage.German)
        {
            language = Language.German;
        }
        else if (systemLang == SystemLanguage.Spanish)
        {
            language = Language.Spanish;
        }
        else if (systemLang == SystemLanguage.Korean)
        {
            language = Language.Korean;
        }
        else if (systemLang == SystemLanguage.Russian)
        {
            language = Language.Russian;
        }
        else if (systemLang == SystemLanguage.Italian)
        {
            language = Language.Italian;
        }
        else if (systemLang == SystemLanguage.Danish)
        {
            language = Language.Danish;
        }
        else if (systemLang == SystemLanguage.Dutch)
        {
            language = Language.Dutch;
        }
        else if (systemLang == SystemLanguage.Turkish)
        {
            language = Language.Turkish;
        }
        else if (systemLang == SystemLanguage.Norwegian)
        {
            language = Language.Norwegian;
        }
        GameModel.instance.ChangeLanguage(language);
    }
	
	//--------------
	// Auto Save
	//---------------
	private IEnumerator AutoSaveLoop()
    {
        while (true)
        {
            // Waits 120 seconds of scaled game time before each save, so the first auto-save comes
            // two minutes after Awake rather than at start.
            yield return new WaitForSeconds(120);
            GameModel.instance.SaveGame();
        }
    }
}
