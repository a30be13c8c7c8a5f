/// <summary>
/// This Class Contains references to the different cosmetics
/// In other words, it has all possible skins, bows and arrows that can be used
/// This system exists to make it easy to create cosmetics without alot of changes in the code, and
///  - a place that will always be accessible
/// </summary>

using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
[CreateAssetMenu(menuName = "Customizables/Dictionary")]
public class CustomizationDictionary : ScriptableObject
{
    /// <summary>
    /// Cached asset, filled on first lookup from Resources or from an async load.
    /// </summary>
    private static CustomizationDictionary instance;

    [Serializable]
    public class CustomizationEntry
    {
        /// <summary>
        /// Matched against one byte of a customization code, so IDs range from 0 to 255.
        /// </summary>
        public byte ID;
        public Sprite[] icons;
        public int itemCost;
    }
    [Serializable]
    public class SkinEntry : CustomizationEntry
    {
        public CharacterSkin skin;
        public Sprite[] r_placeImages;
        public Sprite[] b_placeImages;
        public Sprite[] y_placeImages;
        public Sprite[] g_placeImages;
    }
    [Serializable]
    public class BowEntry : CustomizationEntry
    {
        public CharacterBow bow;
    }
    [Serializable]
    public class ArrowEntry : CustomizationEntry
    {
        public CharacterArrow arrow;
    }

    [SerializeField]
    public List<SkinEntry> skinMasterList;
    [SerializeField]
    public List<BowEntry> bowMasterList;
    [SerializeField]
    public List<ArrowEntry> arrowMasterList;

    /// <summary>
    /// Loads every dictionary under Resources. With duplicates, an error is logged but the first
    /// one is still used.
    /// </summary>
    private static bool GetInstance()
    {
        if (instance == null)
        {
            CustomizationDictionary[] instances = Resources.LoadAll<CustomizationDictionary>(string.Empty);

            if (instances == null || instances.Length<1)
            {
                Debug.LogError("No Customization Dictionary Found");
                return false;
            }
            if (instances.Length > 1)
            {
                Debug.LogError("More than one customization Dictionary in Resources (Please use only one)");
            }

            instance = instances[0];

        }


        return true;
    }


    /// <summary>
    /// Returns null when a dictionary is already cached, so callers must check for null before
    /// waiting on the request.
    /// </summary>
    public static ResourceRequest LoadCustomizationDictionaryAsync()
    {
        ResourceRequest request = null;

        if (instance == null)
        {
            request = Resources.LoadAsync("CustomizationDictionary", typeof(CustomizationDictionary));
        }

        return request;
    }

    public static void CustomizationDictionaryLoaded(ResourceRequest dictionaryRequest)
    {

        // An instance that is already set takes priority over the loaded asset.
        if (instance == null && dictionaryRequest.asset != null)
        {
            CustomizationDictionary dictionary = (CustomizationDictionary)dictionaryRequest.asset;
            instance = dictionary;
        }

    }

    public static Sprite GetPlaceImage(int customizationCode, PlayerColour colour, int place)
    {
        // Throws if place is out of range for the chosen colour's array; no image when there is no array.
        Sprite[] placeImages = GetPlaceImages(customizationCode, colour);
        return placeImages != null ? placeImages[place] : null;
    }

    public static Sprite[] GetPlaceImages(int customizationCode, PlayerColour colour)
    {
        if (instance != null || GetInstance())
        {
            int inputID = customizationCode;
            // BitConverter uses the machine's byte order; byte 0 is the low byte only on
            // little-endian platforms, and CreateCustomizationCode relies on the same order.
            byte[] bytes = System.BitConverter.GetBytes(inputID);
            int skinID = bytes[0];
           

            Sprite[] sprites = new Sprite[4];
            SkinEntry entry = GetSkinEntry(bytes[0]);

            if (entry == null)
            {
                return null;
            }

            Sprite[] selection = null;

            switch (colour)
            {
                case PlayerColour.Red:
                    selection = entry.r_placeImages;
                    break;
                case PlayerColour.Blue:
                    selection = entry.b_placeImages;
                    break;
                case PlayerColour.Yellow:
                    selection = entry.y_placeImages;
                    break;
                case PlayerColour.Green:
                    selection = entry.g_placeImages;
                    break;
            }


            // A PlayerColour value not listed above returns null.
            return selection;
        }
        Debug.LogError("Could Not Retrieve Place Images");

        return null;
    }

    

    public static CharacterSkin GetSkin(int ID)
    {

        if (instance != null || GetInstance())
        {

            for (int i = 0; i < instance.skinMasterList.Count; i++)
            {
                if (instance.skinMasterList[i].ID == ID)
                {
                    return instance.skinMasterList[i].skin;
                }
            }
           
        }

        Debug.LogError("Could Not Find Skin with ID of " + ID);
        return null;
    }

    private static SkinEntry GetSkinEntry(int ID)
    {

        if (instance != null || GetInstance())
        {

            for (int i = 0; i < instance.skinMasterList.Count; i++)
            {
                if (instance.skinMasterList[i].ID == ID)
                {
                    return instance.skinMasterList[i];
                }
            }

        }

        Debug.LogError("Could Not Find Skin with ID of " + ID);
        return null;
    }

    public static CharacterBow GetBow(int ID)
    {

        if (instance != null || GetInstance())
        {

            for (int i = 0; i < instance.bowMasterList.Count; i++)
            {
                if (instance.bowMasterList[i].ID == ID)
                {
                    return instance.bowMasterList[i].bow;
                }
            }

        }

        Debug.LogError("Could Not Find Bow with ID of " + ID);

        return null;
    }

    public static CharacterArrow GetArrow(int ID)
    {

        if (instance != null || GetInstance())
        {

            for (int i = 0; i < instance.arrowMasterList.Count; i++)
            {
                if (instance.arrowMasterList[i].ID == ID)
                {
                    return instance.arrowMasterList[i].arrow;
                }
            }

        }

        Debug.LogError("Could Not Find Arrow with ID of " + ID);
        return null;
    }

    public static CustomizationLoadout GetLoadOut(int CustomizationCode)
    {

        if (instance != null || GetInstance())
        {
            int inputID = CustomizationCode;
            byte[] bytes = System.BitConverter.GetBytes(inputID);


            // Byte 3 is ignored. For example, skin 2, bow 1 and arrow 3 pack to 0x00030102
            // (197890).
            return GetLoadOut((int)bytes[0], (int)bytes[1], (int)bytes[2]);
        }
        Debug.LogError("Could Not Retrieve Skin");

        // When no dictionary is found, the returned loadout has all fields empty.
        return new CustomizationLoadout();
    }

    /// <summary>
    /// Any ID that is not found leaves its field null and logs an error.
    /// </summary>
    public static CustomizationLoadout GetLoadOut(int skinID, int bowID, int arrowID)
    {
        CustomizationLoadout loadOut = new CustomizationLoadout();

        loadOut.characterSkin = GetSkin(skinID);
        loadOut.characterBow = GetBow(bowID);
        loadOut.characterArrow = GetArrow(arrowID);

        return loadOut;
    }

    /// <summary>
    /// creates a customization code from serialised customizations
    /// </summary>
    public static int CreateCustomizationCode(byte skinID, byte bowID, byte arrowID)
    {
        byte[] bytes = new byte[4];

        bytes[0] = skinID;
        bytes[1] = bowID;
        bytes[2] = arrowID;

        // The fourth byte stays 0, so the result is never negative.
        int symbol = System.BitConverter.ToInt32(bytes, 0);
        return symbol;
    }
    /// <summary>
    /// checks if there is a single entry of the customizations with the skinID, if there is more than one item with the same ID, it retuens the uniqueness of the ID
    /// </summary>
    public bool isValidSkinID(byte ID)
    {

        //something went wrong, multiple items with the same ID
        bool found = false;
        for (int i = 0; i < skinMasterList.Count; i++)
        {
            if (skinMasterList[i].ID == ID)
            {
                if (found)
                {
                    return false;
                }

                found = true;
            }

        }

        // An ID that is absent also returns true; only duplicates fail.
        return true;
    }
    /// <summary>
    /// checks if there is a single entry of the customizations with the arrowID, if there is more than one item with the same ID, it retuens the uniqueness of the ID
    /// </summary>
    public bool isValidArrowID(byte ID)
    {

        //something went wrong, multiple items with the same ID
        bool found = false;
        for (int i = 0; i < arrowMasterList.Count; i++)
        {
            if (arrowMasterList[i].ID == ID)
            {
                if (found)
                {
                    return false;
                }

                found = true;
            }

        }

        return true;
    }
    /// <summary>
    /// checks if there is a single entry of the customizations with the bowid, if there is more than one item with the same ID, it retuens the uniqueness of the ID
    /// </summary>
    public bool isValidBowID(byte ID)
    {

        //something went wrong, multiple items with the same ID
        bool found = false;
        for (int i = 0; i < bowMasterList.Count; i++)
        {
            if (bowMasterList[i].ID == ID)
            {
                if (found)
                {
                    return false;
                }

                found = true;
            }

        }

        return true;
    }

    public static SkinEntry[] GetSkinEntries()
    {
        if (instance != null || GetInstance())
        {

            // Sorts the shared list in place by ascending cost, so the list order changes for
            // every later reader; entries with equal cost may reorder.
            instance.skinMasterList.Sort(delegate (SkinEntry x, SkinEntry y)
            {
                return (x.itemCost.CompareTo(y.itemCost));
            });

            return instance.skinMasterList.ToArray();
        }

        return null;
    }

    public static BowEntry[] GetBowEntries()
    {
        if (instance != null || GetInstance())
        {

            instance.bowMasterList.Sort(delegate (BowEntry x, BowEntry y)
            {
                return (x.itemCost.CompareTo(y.itemCost));
            });

            return instance.bowMasterList.ToArray();
        }

        return null;
    }

    public static ArrowEntry[] GetArrowEntries()
    {
        if (instance != null || GetInstance())
        {

            instance.arrowMasterList.Sort(delegate (ArrowEntry x, ArrowEntry y)
            {
                return (x.itemCost.CompareTo(y.itemCost));
            });

            return instance.arrowMasterList.ToArray();
        }

        return null;
    }

    public static int NumberOfSkins()
    {
        if (instance != null || GetInstance())
        {
            return instance.skinMasterList.Count;
        }

        return 0;
    }

    public static int NumberOfBows()
    {
        if (instance != null || GetInstance())
        {
            return instance.bowMasterList.Count;
        }

        return 0;
    }

    public static int NumberOfArrows()
    {
        if (instance != null || GetInstance())
        {
            return instance.arrowMasterList.Count;
        }

        return 0;
    }
}
