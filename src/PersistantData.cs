/*
 * Keeps two in-memory tables of SaveDataStorage, one for game data and one for settings, keyed by
 * an int ID, and mirrors each table to its own binary file under Application.persistentDataPath.
 * InitializeSaveData or NewPlayerJoined must run first, because they create the dictionaries and
 * load both files, running their callbacks synchronously. The typed Get and Store methods find an
 * entry by its string identifier inside the storage chosen by ID and type, and the GameData_ and
 * SettingsData_ wrappers fix that ID to primaryUser. Stores change memory only: nothing reaches
 * disk until SaveData or a Clear method writes the primaryUser entry back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class PersistantData
{

	/// <summary>
	/// Dictionary key under which loads and saves place data. It stays -1 until the user-specific
	/// branch of NewPlayerJoined sets it, and both files are filed under whatever value it holds
	/// when they are loaded, so it should not change between a load and the reads that rely on it.
	/// </summary>
	private static int primaryUser = -1;

	/// <summary>
	/// Ensures only the first joining ID becomes primaryUser; later joins leave it unchanged.
	/// </summary>
	private static bool playerJoinedYet = false;
	/// <summary>
	/// While true, lookups use the ID passed in. LoadGameData and LoadSettingsData set it to false,
	/// and from then on GetSaveDataStorage redirects every ID to primaryUser.
	/// </summary>
	private static bool userSpecificSaveData = true;

	/// <summary>
	/// Tells NewPlayerJoined whether the dictionaries and files still need loading.
	/// </summary>
	private static bool initialized = false;

	private static Dictionary<int, SaveDataStorage> gameData;
	private static Dictionary<int, SaveDataStorage> settingsData;

	/// <summary>
	/// Parameterless completion callback. Every load and save here calls it synchronously before
	/// returning, and a null callback is skipped.
	/// </summary>
	public delegate void DataAction ();

	// Use this for initialization
	public static void InitializeSaveData ()
	{
		// The null checks keep a repeated call from discarding the tables. The loads below then
		// replace only the primaryUser entry.
		if (gameData == null) {
			gameData = new Dictionary<int, SaveDataStorage> ();
		}
		if (settingsData == null) {
			settingsData = new Dictionary<int, SaveDataStorage> ();
		}
		// On this path initialized becomes true only through GameDataInitialized, after the game
		// file has been read.
		LoadGameData (GameDataInitialized);
		LoadSettingsData (SettingsDataInitialized);
	}

	/// <summary>
	/// Unlike the overload above, this sets initialized before loading. It chains the loads so the
	/// settings file is read only after the game file, and callback runs only after both.
	/// </summary>
	public static void InitializeSaveData (DataAction callback)
	{
		initialized = true;
		if (gameData == null) {
			gameData = new Dictionary<int, SaveDataStorage> ();
		}
		if (settingsData == null) {
			settingsData = new Dictionary<int, SaveDataStorage> ();
		}

		LoadGameData (() => {
			LoadSettingsData (callback);
		});
	}

	/// <summary>
	/// Ensures both files are loaded, then handles a joining player. When not yet initialized it
	/// initializes with itself as the callback; because loading is synchronous, that re-entry runs
	/// with initialized true before this first call returns.
	/// </summary>
	public static void NewPlayerJoined (int ID, DataAction gameDataCallback)
	{
		if (!initialized) {
			InitializeSaveData (() => {
				NewPlayerJoined (ID, gameDataCallback);
			});
			return;
		}

		// Each load sets userSpecificSaveData to false first, so once initialization has loaded
		// the files this check takes the else branch and only the callback runs.
		if (userSpecificSaveData) {
			if (playerJoinedYet == false) {
				// The first ID seen becomes the key that both loads below file their data under,
				// and the one the GameData_ and SettingsData_ wrappers read.
				primaryUser = ID;
			}
			playerJoinedYet = true;

			// The game callback fires as soon as the game file is loaded, which is before the
			// settings load on the next line.
			LoadData (ID, SaveDataStorageType.GameData, gameDataCallback);
			LoadData (ID, SaveDataStorageType.SettingsData, SettingsDataInitialized);
		} else {
			if (gameDataCallback != null)
				gameDataCallback ();

		}
	}

	/// <summary>
	/// Completion callback of the no-argument InitializeSaveData; it marks loading as done.
	/// </summary>
	static void GameDataInitialized ()
	{
		initialized = true;
	}

	static void SettingsDataInitialized ()
	{
	}

	
	
	/// <summary>
	/// Replaces the entry for ID with a fresh, empty SaveDataStorage, adding one if absent, then
	/// writes the file at once. The write takes the entry under primaryUser. That is the entry just
	/// replaced when ID equals primaryUser, as it does in ClearSettingsData and ClearGameData.
	/// </summary>
	public static void ClearSaveDataStorage (int ID, SaveDataStorageType type)
	{
		// Any type other than SettingsData is treated as game data.
		if (type == SaveDataStorageType.SettingsData) {
			if (settingsData.ContainsKey (ID)) {
				settingsData [ID] = new SaveDataStorage ();
			} else {
				settingsData.Add (ID, new SaveDataStorage ());
			}
			SaveData (ID, type, SettingsDataCleared);
		} else {
			if (gameData.ContainsKey (ID)) {
				gameData [ID] = new SaveDataStorage ();
			} else {
				gameData.Add (ID, new SaveDataStorage ());
			}
			SaveData (ID, type, GameDataCleared);
		}
		
	}

	public static void ClearSettingsData ()
	{
		ClearSaveDataStorage (primaryUser, SaveDataStorageType.SettingsData);
	}

	public static void ClearGameData ()
	{
		ClearSaveDataStorage (primaryUser, SaveDataStorageType.GameData);
	}
	
	static void GameDataCleared ()
	{
	}
	
	static void SettingsDataCleared ()
	{
	}
	
	
	/// <summary>
	/// Returns the live storage object, so changes made through it show up in later reads and in
	/// the next save. The dictionaries must already exist, and only InitializeSaveData creates
	/// them. A missing key logs an error and yields null.
	/// </summary>
	public static SaveDataStorage GetSaveDataStorage (int ID, SaveDataStorageType type)
	{
		// Once a load has run this flag is false. A request for ID 3, for example, then reads the
		// entry under primaryUser, which is -1 if no primary player was set.
		if (!userSpecificSaveData)
			ID = primaryUser;
		
		switch (type) {
		case SaveDataStorageType.GameData:
			{
				if (gameData.ContainsKey (ID))
					return gameData [ID];
				break;
			}
		// Every type other than GameData reads the settings table.
		default:
			{
				if (settingsData.ContainsKey (ID))
					return settingsData [ID];
				break;
			}
		}
		Debug.LogError ("No Save Data Found");
		return null;
	}
	
	/// <summary>
	/// Searches floatSaves in order; the first entry whose identifier matches is copied into
	/// storage and true is returned. On no match, on an empty or null array, or on missing storage,
	/// storage keeps its incoming value and false is returned, so a caller can preset a default.
	/// Missing storage logs twice, once in GetSaveDataStorage and once here.
	/// </summary>
	public static bool GetFloat (int ID, SaveDataStorageType type, string identifier, ref float storage)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			if (saveDataStorage.floatSaves != null && saveDataStorage.floatSaves.Length > 0) {
				for (int saveDataStorageToSearch = 0; saveDataStorageToSearch < saveDataStorage.floatSaves.Length; saveDataStorageToSearch++) {
					if (saveDataStorage.floatSaves [saveDataStorageToSearch].CheckIdentifier (identifier)) {
						storage = saveDataStorage.floatSaves [saveDataStorageToSearch].GetData ();
						return true;
					}
				}
			}
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		return false;
	}
	
	/// <summary>
	/// Same lookup as GetFloat, over intSaves.
	/// </summary>
	public static bool GetInt (int ID, SaveDataStorageType type, string identifier, ref int storage)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			if (saveDataStorage.intSaves != null && saveDataStorage.intSaves.Length > 0) {
				for (int saveDataStorageToSearch = 0; saveDataStorageToSearch < saveDataStorage.intSaves.Length; saveDataStorageToSearch++) {
					if (saveDataStorage.intSaves [saveDataStorageToSearch].CheckIdentifier (identifier)) {
						storage = saveDataStorage.intSaves [saveDataStorageToSearch].GetData ();
						return true;
					}
				}
			}
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		return false;
	}
	
	/// <summary>
	/// Same lookup over stringSaves.
	/// </summary>
	public static bool GetString (int ID, SaveDataStorageType type, string identifier, ref string storage)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			if (saveDataStorage.stringSaves != null && saveDataStorage.stringSaves.Length > 0) {
				for (int saveDataStorageToSearch = 0; saveDataStorageToSearch < saveDataStorage.stringSaves.Length; saveDataStorageToSearch++) {
					if (saveDataStorage.stringSaves [saveDataStorageToSearch].CheckIdentifier (identifier)) {
						storage = saveDataStorage.stringSaves [saveDataStorageToSearch].GetData ();
						return true;
					}
				}
			}
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		return false;
	}
	
	
	/// <summary>
	/// Same lookup over floatArraySaves. Storage receives the stored array reference itself, so
	/// editing its elements changes the saved value in memory.
	/// </summary>
	public static bool GetFloatArray (int ID, SaveDataStorageType type, string identifier, ref float[] storage)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			if (saveDataStorage.floatArraySaves != null && saveDataStorage.floatArraySaves.Length > 0) {
				for (int arraySaveDataStorageToSearch = 0; arraySaveDataStorageToSearch < saveDataStorage.floatArraySaves.Length; arraySaveDataStorageToSearch++) {
					if (saveDataStorage.floatArraySaves [arraySaveDataStorageToSearch].CheckIdentifier (identifier)) {
						storage = saveDataStorage.floatArraySaves [arraySaveDataStorageToSearch].GetData ();
						return true;
					}
				}
			}
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		return false;
	}
	
	/// <summary>
	/// Same lookup over intArraySaves, also handing out the stored array reference.
	/// </summary>
	public static bool GetIntArray (int ID, SaveDataStorageType type, string identifier, ref int[] storage)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			if (saveDataStorage.intArraySaves != null && saveDataStorage.intArraySaves.Length > 0) {
				for (int arraySaveDataStorageToSearch = 0; arraySaveDataStorageToSearch < saveDataStorage.intArraySaves.Length; arraySaveDataStorageToSearch++) {
					if (saveDataStorage.intArraySaves [arraySaveDataStorageToSearch].CheckIdentifier (identifier)) {
						storage = saveDataStorage.intArraySaves [arraySaveDataStorageToSearch].GetData ();
						return true;
					}
				}
			}
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		return false;
	}
	
	/// <summary>
	/// Same lookup over stringArraySaves, also handing out the stored array reference.
	/// </summary>
	public static bool GetStringArray (int ID, SaveDataStorageType type, string identifier, ref string[] storage)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			if (saveDataStorage.stringArraySaves != null && saveDataStorage.stringArraySaves.Length > 0) {
				for (int arraySaveDataStorageToSearch = 0; arraySaveDataStorageToSearch < saveDataStorage.stringArraySaves.Length; arraySaveDataStorageToSearch++) {
					if (saveDataStorage.stringArraySaves [arraySaveDataStorageToSearch].CheckIdentifier (identifier)) {
						storage = saveDataStorage.stringArraySaves [arraySaveDataStorageToSearch].GetData ();
						return true;
					}
				}
			}
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		return false;
	}
	
	
	
	/// <summary>
	/// Updates the entry with a matching identifier or appends a new one, in memory only; SaveData
	/// must be called to persist it. Example: with intSaves holding "a" and "b", storing "c"
	/// resizes the array to 3 and fills index 2, while storing "a" overwrites index 0 in place.
	/// </summary>
	public static void StoreInt (int ID, SaveDataStorageType type, string identifier, int valueToStore)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			
			SaveDataInt saveToModify = null;
			
			// A null array becomes a one-element array holding the new entry.
			if (saveDataStorage.intSaves == null) {
				saveDataStorage.intSaves = new SaveDataInt[1];
				saveDataStorage.intSaves [saveDataStorage.intSaves.Length - 1] = new SaveDataInt ();
				saveToModify = saveDataStorage.intSaves [saveDataStorage.intSaves.Length - 1];
			} else if (saveDataStorage.intSaves.Length > 0) {
				for (int ints = 0; ints < saveDataStorage.intSaves.Length; ints++) {
					if (saveDataStorage.intSaves [ints].CheckIdentifier (identifier)) {
						saveToModify = saveDataStorage.intSaves [ints];
						break;
					}
				}
				// Not found: grow by one and append. Array.Resize copies into a new array and
				// updates the field through ref.
				if (saveToModify == null) {
					System.Array.Resize (ref saveDataStorage.intSaves, saveDataStorage.intSaves.Length + 1);
					saveDataStorage.intSaves [saveDataStorage.intSaves.Length - 1] = new SaveDataInt ();
					saveToModify = saveDataStorage.intSaves [saveDataStorage.intSaves.Length - 1];
				}
			}
			// An existing array of length 0 matches neither branch above, so saveToModify stays
			// null and this logs the failure.
			if (saveToModify != null) {
				// Setting the identifier is redundant for a found entry but required for a newly
				// appended one.
				saveToModify.SetIdentifier (identifier);
				saveToModify.SetData (valueToStore);
			} else {
				Debug.LogError ("Save Failed");
			}
			
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		
	}
	
	/// <summary>
	/// Same find-or-append logic as StoreInt, over floatSaves.
	/// </summary>
	public static void StoreFloat (int ID, SaveDataStorageType type, string identifier, float valueToStore)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			
			SaveDataFloat saveToModify = null;
			
			if (saveDataStorage.floatSaves == null) {
				saveDataStorage.floatSaves = new SaveDataFloat[1];
				saveDataStorage.floatSaves [saveDataStorage.floatSaves.Length - 1] = new SaveDataFloat ();
				saveToModify = saveDataStorage.floatSaves [saveDataStorage.floatSaves.Length - 1];
			} else if (saveDataStorage.floatSaves.Length > 0) {
				for (int floats = 0; floats < saveDataStorage.floatSaves.Length; floats++) {
					if (saveDataStorage.floatSaves [floats].CheckIdentifier (identifier)) {
						saveToModify = saveDataStorage.floatSaves [floats];
						break;
					}
				}
				if (saveToModify == null) {
					System.Array.Resize (ref saveDataStorage.floatSaves, saveDataStorage.floatSaves.Length + 1);
					saveDataStorage.floatSaves [saveDataStorage.floatSaves.Length - 1] = new SaveDataFloat ();
					saveToModify = saveDataStorage.floatSaves [saveDataStorage.floatSaves.Length - 1];
				}
			}
			if (saveToModify != null) {
				saveToModify.SetIdentifier (identifier);
				saveToModify.SetData (valueToStore);
			} else {
				Debug.LogError ("Save Failed");
			}
			
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		
	}
	
	/// <summary>
	/// Same find-or-append logic as StoreInt, over stringSaves.
	/// </summary>
	public static void StoreString (int ID, SaveDataStorageType type, string identifier, string valueToStore)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			
			SaveDataString saveToModify = null;
			
			if (saveDataStorage.stringSaves == null) {
				saveDataStorage.stringSaves = new SaveDataString[1];
				saveDataStorage.stringSaves [saveDataStorage.stringSaves.Length - 1] = new SaveDataString ();
				saveToModify = saveDataStorage.stringSaves [saveDataStorage.stringSaves.Length - 1];
			} else if (saveDataStorage.stringSaves.Length > 0) {
				for (int strings = 0; strings < saveDataStorage.stringSaves.Length; strings++) {
					if (saveDataStorage.stringSaves [strings].CheckIdentifier (identifier)) {
						saveToModify = saveDataStorage.stringSaves [strings];
						break;
					}
				}
				if (saveToModify == null) {
					System.Array.Resize (ref saveDataStorage.stringSaves, saveDataStorage.stringSaves.Length + 1);
					saveDataStorage.stringSaves [saveDataStorage.stringSaves.Length - 1] = new SaveDataString ();
					saveToModify = saveDataStorage.stringSaves [saveDataStorage.stringSaves.Length - 1];
				}
			}
			if (saveToModify != null) {
				saveToModify.SetIdentifier (identifier);
				saveToModify.SetData (valueToStore);
			} else {
				Debug.LogError ("Save Failed");
			}
			
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		
	}
	
	
	/// <summary>
	/// Same logic over intArraySaves. The array passed in is kept by reference, so editing it
	/// afterwards changes the stored value.
	/// </summary>
	public static void StoreIntArray (int ID, SaveDataStorageType type, string identifier, int[] valueToStore)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			
			SaveDataIntArray saveToModify = null;
			
			if (saveDataStorage.intArraySaves == null) {
				saveDataStorage.intArraySaves = new SaveDataIntArray[1];
				saveDataStorage.intArraySaves [saveDataStorage.intArraySaves.Length - 1] = new SaveDataIntArray ();
				saveToModify = saveDataStorage.intArraySaves [saveDataStorage.intArraySaves.Length - 1];
			} else if (saveDataStorage.intArraySaves.Length > 0) {
				for (int ints = 0; ints < saveDataStorage.intArraySaves.Length; ints++) {
					if (saveDataStorage.intArraySaves [ints].CheckIdentifier (identifier)) {
						saveToModify = saveDataStorage.intArraySaves [ints];
						break;
					}
				}
				if (saveToModify == null) {
					System.Array.Resize (ref saveDataStorage.intArraySaves, saveDataStorage.intArraySaves.Length + 1);
					saveDataStorage.intArraySaves [saveDataStorage.intArraySaves.Length - 1] = new SaveDataIntArray ();
					saveToModify = saveDataStorage.intArraySaves [saveDataStorage.intArraySaves.Length - 1];
				}
			}
			if (saveToModify != null) {
				saveToModify.SetIdentifier (identifier);
				saveToModify.SetData (valueToStore);
			} else {
				Debug.LogError ("Save Failed");
			}
			
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		
	}
	
	/// <summary>
	/// Same logic over floatArraySaves, keeping the passed array by reference.
	/// </summary>
	public static void StoreFloatArray (int ID, SaveDataStorageType type, string identifier, float[] valueToStore)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			
			SaveDataFloatArray saveToModify = null;
			
			if (saveDataStorage.floatArraySaves == null) {
				saveDataStorage.floatArraySaves = new SaveDataFloatArray[1];
				saveDataStorage.floatArraySaves [saveDataStorage.floatArraySaves.Length - 1] = new SaveDataFloatArray ();
				saveToModify = saveDataStorage.floatArraySaves [saveDataStorage.floatArraySaves.Length - 1];
			} else if (saveDataStorage.floatArraySaves.Length > 0) {
				for (int floats = 0; floats < saveDataStorage.floatArraySaves.Length; floats++) {
					if (saveDataStorage.floatArraySaves [floats].CheckIdentifier (identifier)) {
						saveToModify = saveDataStorage.floatArraySaves [floats];
						break;
					}
				}
				if (saveToModify == null) {
					System.Array.Resize (ref saveDataStorage.floatArraySaves, saveDataStorage.floatArraySaves.Length + 1);
					saveDataStorage.floatArraySaves [saveDataStorage.floatArraySaves.Length - 1] = new SaveDataFloatArray ();
					saveToModify = saveDataStorage.floatArraySaves [saveDataStorage.floatArraySaves.Length - 1];
				}
			}
			if (saveToModify != null) {
				saveToModify.SetIdentifier (identifier);
				saveToModify.SetData (valueToStore);
			} else {
				Debug.LogError ("Save Failed");
			}
			
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		
	}
	
	/// <summary>
	/// Same logic over stringArraySaves, keeping the passed array by reference.
	/// </summary>
	public static void StoreStringArray (int ID, SaveDataStorageType type, string identifier, string[] valueToStore)
	{
		SaveDataStorage saveDataStorage = GetSaveDataStorage (ID, type);
		if (saveDataStorage != null) {
			
			SaveDataStringArray saveToModify = null;
			
			if (saveDataStorage.stringArraySaves == null) {
				saveDataStorage.stringArraySaves = new SaveDataStringArray[1];
				saveDataStorage.stringArraySaves [saveDataStorage.stringArraySaves.Length - 1] = new SaveDataStringArray ();
				saveToModify = saveDataStorage.stringArraySaves [saveDataStorage.stringArraySaves.Length - 1];
			} else if (saveDataStorage.stringArraySaves.Length > 0) {
				for (int strings = 0; strings < saveDataStorage.stringArraySaves.Length; strings++) {
					if (saveDataStorage.stringArraySaves [strings].CheckIdentifier (identifier)) {
						saveToModify = saveDataStorage.stringArraySaves [strings];
						break;
					}
				}
				if (saveToModify == null) {
					System.Array.Resize (ref saveDataStorage.stringArraySaves, saveDataStorage.stringArraySaves.Length + 1);
					saveDataStorage.stringArraySaves [saveDataStorage.stringArraySaves.Length - 1] = new SaveDataStringArray ();
					saveToModify = saveDataStorage.stringArraySaves [saveDataStorage.stringArraySaves.Length - 1];
				}
			}
			if (saveToModify != null) {
				saveToModify.SetIdentifier (identifier);
				saveToModify.SetData (valueToStore);
			} else {
				Debug.LogError ("Save Failed");
			}
			
		} else {
			Debug.LogError (type.ToString ().SpaceCamelCase () + " " + ID.ToString () + " is not initialized");
		}
		
	}
	
	
	/// <summary>
	/// Reads from the primary user's game data; the getters below do the same for each value type.
	/// </summary>
	public static bool GameData_GetFloat (string identifier, ref float storage)
	{
		return GetFloat (primaryUser, SaveDataStorageType.GameData, identifier, ref storage);
	}
	public static bool GameData_GetInt (string identifier, ref int storage)
	{
		return GetInt (primaryUser, SaveDataStorageType.GameData, identifier, ref storage);
	}
	
	public static bool GameData_GetString (string identifier, ref string storage)
	{
		return GetString (primaryUser, SaveDataStorageType.GameData, identifier, ref storage);
	}
	
	public static bool GameData_GetFloatArray (string identifier, ref float[] storage)
	{
		return GetFloatArray (primaryUser, SaveDataStorageType.GameData, identifier, ref storage);
	}
	public static bool GameData_GetIntArray (string identifier, ref int[] storage)
	{
		return GetIntArray (primaryUser, SaveDataStorageType.GameData, identifier, ref storage);
	}
	public static bool GameData_GetStringArray (string identifier, ref string[] storage)
	{
		return GetStringArray (primaryUser, SaveDataStorageType.GameData, identifier, ref storage);
	}
	
	
	
	/// <summary>
	/// Writes into the primary user's game data in memory; nothing is saved to disk.
	/// </summary>
	public static void GameData_StoreInt (string identifier, int valueToStore)
	{
		StoreInt (primaryUser, SaveDataStorageType.GameData, identifier, valueToStore);
	}
	public static void GameData_StoreFloat (string identifier, float valueToStore)
	{
		StoreFloat (primaryUser, SaveDataStorageType.GameData, identifier, valueToStore);
	}
	public static void GameData_StoreString (string identifier, string valueToStore)
	{
		StoreString (primaryUser, SaveDataStorageType.GameData, identifier, valueToStore);
	}
	
	public static void GameData_StoreIntArray (string identifier, int[] valueToStore)
	{
		StoreIntArray (primaryUser, SaveDataStorageType.GameData, identifier, valueToStore);
	}
	public static void GameData_StoreFloatArray (string identifier, float[] valueToStore)
	{
		StoreFloatArray (primaryUser, SaveDataStorageType.GameData, identifier, valueToStore);
	}
	public static void GameData_StoreStringArray (string identifier, string[] valueToStore)
	{
		StoreStringArray (primaryUser, SaveDataStorageType.GameData, identifier, valueToStore);
	}
	
	
	
	/// <summary>
	/// Reads from the primary user's settings data.
	/// </summary>
	public static bool SettingsData_GetFloat (string identifier, ref float storage)
	{
		return GetFloat (primaryUser, SaveDataStorageType.SettingsData, identifier, ref storage);
	}
	public static bool SettingsData_GetInt (string identifier, ref int storage)
	{
		return GetInt (primaryUser, SaveDataStorageType.SettingsData, identifier, ref storage);
	}
	
	public static bool SettingsData_GetString (string identifier, ref string storage)
	{
		return GetString (primaryUser, SaveDataStorageType.SettingsData, identifier, ref storage);
	}
	
	public static bool SettingsData_GetFloatArray (string identifier, ref float[] storage)
	{
		return GetFloatArray (primaryUser, SaveDataStorageType.SettingsData, identifier, ref storage);
	}
	public static bool SettingsData_GetIntArray (string identifier, ref int[] storage)
	{
		return GetIntArray (primaryUser, SaveDataStorageType.SettingsData, identifier, ref storage);
	}
	public static bool SettingsData_GetStringArray (string identifier, ref string[] storage)
	{
		return GetStringArray (primaryUser, SaveDataStorageType.SettingsData, identifier, ref storage);
	}
	
	
	
	/// <summary>
	/// Writes into the primary user's settings data in memory only.
	/// </summary>
	public static void SettingsData_StoreInt (string identifier, int valueToStore)
	{
		StoreInt (primaryUser, SaveDataStorageType.SettingsData, identifier, valueToStore);
	}
	public static void SettingsData_StoreFloat (string identifier, float valueToStore)
	{
		StoreFloat (primaryUser, SaveDataStorageType.SettingsData, identifier, valueToStore);
	}
	public static void SettingsData_StoreString (string identifier, string valueToStore)
	{
		StoreString (primaryUser, SaveDataStorageType.SettingsData, identifier, valueToStore);
	}
	
	public static void SettingsData_StoreIntArray (string identifier, int[] valueToStore)
	{
		StoreIntArray (primaryUser, SaveDataStorageType.SettingsData, identifier, valueToStore);
	}
	public static void SettingsData_StoreFloatArray (string identifier, float[] valueToStore)
	{
		StoreFloatArray (primaryUser, SaveDataStorageType.SettingsData, identifier, valueToStore);
	}
	public static void SettingsData_StoreStringArray (string identifier, string[] valueToStore)
	{
		StoreStringArray (primaryUser, SaveDataStorageType.SettingsData, identifier, valueToStore);
	}

	#region Reading/Writing Data

	/// <summary>
	/// There is one fixed file per data type, shared by every ID.
	/// </summary>
	private static string GameDataFilePath ()
	{
		return Application.persistentDataPath + "/ArrowHeads_Save.birb";
	}
	
	private static string SettingsDataFilePath ()
	{
		return Application.persistentDataPath + "/ArrowHeads_Settings.chirp";
	}

	/// <summary>
	/// Chooses the file by type alone. ID has no effect on which file or key is used, since loads
	/// always store under primaryUser.
	/// </summary>
	public static void LoadData (int ID, SaveDataStorageType type, DataAction loadFinishedCallback)
	{
		if (type == SaveDataStorageType.GameData)
			LoadGameData (loadFinishedCallback);
		else
			LoadSettingsData (loadFinishedCallback);
	}
	
	
	/// <summary>
	/// Chooses the file by type alone; the file always receives the primaryUser entry.
	/// </summary>
	public static void SaveData (int ID, SaveDataStorageType type, DataAction saveFinishedCallback)
	{
		
		if (type == SaveDataStorageType.GameData)
			SaveGameData (saveFinishedCallback);
		else
			SaveSettingsData (saveFinishedCallback);
	}
	
	/// <summary>
	/// Reads the game file into gameData under primaryUser, or puts an empty storage there when no
	/// file exists, then runs the callback. The gameData dictionary must exist already.
	/// </summary>
	public static void LoadGameData (DataAction loadFinishedCallback)
	{
		// From here on GetSaveDataStorage ignores the ID it is given.
		userSpecificSaveData = false;
		if (File.Exists (GameDataFilePath ())) {
			
			BinaryFormatter bf = new BinaryFormatter ();
			// The binder limits which types Deserialize may create. A rejected type throws
			// SerializationException out of this method, before the callback runs.
			bf.Binder = new SaveDataBinder ();
			FileStream file = File.Open (GameDataFilePath (), FileMode.Open);
			SaveDataStorage loadedData = (SaveDataStorage)bf.Deserialize (file);
			file.Close ();
			
			// This replaces the entry rather than merging into it, so unsaved stores under
			// primaryUser are lost.
			if (gameData.ContainsKey (primaryUser)) {
				gameData [primaryUser] = loadedData;
			} else {
				gameData.Add (primaryUser, loadedData);
			}
			
			
		} else {
			if (gameData.ContainsKey (primaryUser)) {
				gameData [primaryUser] = new SaveDataStorage (); //Initialize to brandnew
			} else {
				gameData.Add (primaryUser, new SaveDataStorage ()); //Initialize to brandnew
			}
		}
		
		if (loadFinishedCallback != null)
			loadFinishedCallback ();
			
	}
	
	/// <summary>
	/// Overwrites the game file with the primaryUser entry; File.Create truncates any existing
	/// file. The dictionary indexer throws KeyNotFoundException if nothing has been loaded or
	/// cleared under primaryUser yet.
	/// </summary>
	public static void SaveGameData (DataAction saveFinishedCallback)
	{
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (GameDataFilePath ());
		bf.Serialize (file, gameData [primaryUser]);
		file.Close ();
		
		if (saveFinishedCallback != null)
			saveFinishedCallback ();
	}
	
	/// <summary>
	/// Overwrites the settings file with the primaryUser entry; it has the same precondition as
	/// SaveGameData.
	/// </summary>
	public static void SaveSettingsData (DataAction saveFinishedCallback)
	{
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (SettingsDataFilePath ());
		bf.Serialize (file, settingsData [primaryUser]);
		file.Close ();
		
		if (saveFinishedCallback != null)
			saveFinishedCallback ();
	}
	
	public static void LoadSettingsData (DataAction loadFinishedCallback)
	{
		userSpecificSaveData = false;
		if (File.Exists (SettingsDataFilePath ())) {
			
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new SaveDataBinder ();
			FileStream file = File.Open (SettingsDataFilePath (), FileMode.Open);
			SaveDataStorage loadedData = (SaveDataStorage)bf.Deserialize (file);
			file.Close ();
			
			// The indexer adds or replaces, which matches the ContainsKey branches in
			// LoadGameData.
			settingsData [primaryUser] = loadedData;
			
			
		} else {
			settingsData [primaryUser] = new SaveDataStorage ();
		}
		
		if (loadFinishedCallback != null)
			loadFinishedCallback ();
		
	}
	/// <summary>
	/// Checks each type name the formatter meets while reading a save file.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override System.Type BindToType (string assemblyName, string typeName)
		{
			// A name that cannot be resolved gives null, which the check below rejects.
			System.Type type = System.Type.GetType (typeName + ", " + assemblyName);
			System.Type element = type;
			// Strips array levels, so that System.Int32[][], for example, is judged by Int32,
			// which is primitive and allowed.
			while (element != null && element.IsArray)
				element = element.GetElementType ();
			// Allowed are primitives, strings and types from the assembly that defines
			// SaveDataStorage, or arrays of these. Anything else, such as a collection type from
			// the core library, throws and stops the load.
			if (element == null || !(element.IsPrimitive || element == typeof(string) || element.Assembly == typeof(SaveDataStorage).Assembly))
				throw new SerializationException ("Unexpected type in save data: " + typeName);
			return type;
		}
	}
	#endregion 
	
}
