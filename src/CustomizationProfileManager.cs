/*
 * Caches customization profiles by player ID and loads a missing one from PersistantData the first
 * time it is requested. Every request is answered through a callback. Both the cached path and the
 * load path invoke that callback before GetProfile returns. Saving goes through GetProfile, using
 * SaveUserProfileToDisk as the callback, so an uncached profile is loaded before it is written.
 * Only the ID of the first local player is ever written to disk.
 */
using System.Collections.Generic;
using UnityEngine;


public static class CustomizationProfileManager
{
    /// <summary>
    /// holds all profiles by the unique ID of the player
    /// </summary>
    static Dictionary<int, CustomizationProfile> profileDictionary = new Dictionary<int, CustomizationProfile>();

    public delegate void ProfileRequestCallback(int ID, CustomizationProfile profile);

    public static void GetProfile(int ID, ProfileRequestCallback callback)
    {
        if (profileDictionary.ContainsKey(ID))
        {
            callback(ID, profileDictionary[ID]);
        }
        else
        {
            LoadUserProfileFromDisk(ID, callback);
        }
    }

    static void LoadUserProfileFromDisk(int ID, ProfileRequestCallback callback)
    {
        // Each array starts as {0}, a single element. The profile constructor keeps that as an
        // owned ID 0 because the array is not empty.
        int[] ownedSkins = new int[1];
        PersistantData.GetIntArray(ID, SaveDataStorageType.GameData, "owned skins", ref ownedSkins);
        int[] ownedBows = new int[1];
        PersistantData.GetIntArray(ID, SaveDataStorageType.GameData, "owned bows", ref ownedBows);
        int[] ownedArrows = new int[1];
        PersistantData.GetIntArray(ID, SaveDataStorageType.GameData, "owned arrows", ref ownedArrows);

        // A player with no saved balance starts with 300, as a new profile does.
        int money = 300;
        PersistantData.GetInt(ID, SaveDataStorageType.GameData, "customization money", ref money);

        int lastLoadout = 0;
        PersistantData.GetInt(ID, SaveDataStorageType.GameData, "last custom code", ref lastLoadout);

        // This is only reached when GetProfile found no key, so the Add here does not meet a
        // duplicate ID.
        profileDictionary.Add(ID, new CustomizationProfile(ownedSkins, ownedBows, ownedArrows, money, lastLoadout));
        callback(ID, profileDictionary[ID]);
    }

    public static void GivePlayerCurrency(int ID, int amount)
    {
        // An ID that has never been requested is ignored, and nothing is deposited or saved for
        // it.
        if (profileDictionary.ContainsKey(ID))
        {
            profileDictionary[ID].DepositMoney(amount);
            SaveProfile(ID);
        }
    }

    static void SaveUserProfileToDisk(int ID, CustomizationProfile profile)
    {
        PersistantData.StoreIntArray(ID, SaveDataStorageType.GameData, "owned skins", profile.GetOwnedSkinIDs());
        PersistantData.StoreIntArray(ID, SaveDataStorageType.GameData, "owned bows", profile.GetOwnedBowIDs());
        PersistantData.StoreIntArray(ID, SaveDataStorageType.GameData, "owned arrows", profile.GetOwnedArrowIDs());

        PersistantData.StoreInt(ID, SaveDataStorageType.GameData, "customization money", profile.GetBalence());
        PersistantData.StoreInt(ID, SaveDataStorageType.GameData, "last custom code", profile.GetLastSelectedLoadout());

        // The values are stored first and then flushed. ProfileSaved is the completion callback
        // and takes no action.
        PersistantData.SaveData(ID, SaveDataStorageType.GameData, ProfileSaved);

    }

   static void ProfileSaved()
    {

    }

    /// <summary>
    /// save the profile if its the primary user
    /// </summary>
    public static void SaveProfile(int ID)
    {
        if (IsPrimaryID(ID))
        {
            GetProfile(ID, SaveUserProfileToDisk);
        }
    }

    static bool IsPrimaryID(int ID)
    {
        int primaryUserID = -1;

        // With no local players, or a null first entry, the method returns false and nothing is
        // saved.
        if (PlayerManager.instance.LocalPlayers.Count>0 && PlayerManager.instance.LocalPlayers[0] != null)
        {

            primaryUserID = PlayerManager.instance.LocalPlayers[0].m_UserId;
            return ID == primaryUserID;
        }


        return false;

    }

    public static void SaveProfiles()
    {
        Debug.LogError("NOT IMPLEMENTED");
    }
}
