/*
 * Holds one player's cosmetic ownership, currency balance and last chosen customization code, all
 * in memory. Either constructor leaves each owned-ID list with at least one entry, so ID 0 always
 * counts as owned for a fresh profile. The purchase methods take a price and an ID separately.
 * CanAfford is a separate check that callers use before buying. The Get methods return array
 * copies for saving. The HasAll checks compare list sizes against CustomizationDictionary's entry
 * counts.
 */
using System.Collections.Generic;

public class CustomizationProfile
{
    private List<int> ownedSkinIDs;
    private List<int> ownedBowIDs;
    private List<int> ownedArrowIDs;

    private int money;
    private int lastSelectedCustomizationCode;
    
    public CustomizationProfile()
    {

        ownedSkinIDs = new List<int>();
        ownedSkinIDs.Add(0);

        ownedBowIDs = new List<int>();
        ownedBowIDs.Add(0);

        ownedArrowIDs = new List<int>();
        ownedArrowIDs.Add(0);

        // A new profile starts with 300. A last code of 0 decodes to skin 0, bow 0 and arrow 0,
        // which match the default owned IDs.
        money = 300;

        lastSelectedCustomizationCode = 0;
    }

    public CustomizationProfile(int[] _ownedSkinIDs, int[] _ownedBowIDs, int[] _ownedArrowIDs, int _money, int _lastSelectedCustomizationCode)
    {
        ownedSkinIDs = new List<int>();
        // A null or empty array falls back to owning only ID 0. For example, _ownedSkinIDs = {}
        // gives ownedSkinIDs = {0}, while {0, 3} is copied as is.
        if (_ownedSkinIDs != null && _ownedSkinIDs.Length>0)
        {
            for (int i = 0; i < _ownedSkinIDs.Length; i++)
            {
                ownedSkinIDs.Add(_ownedSkinIDs[i]);
            }
        }
        else
        {
            ownedSkinIDs.Add(0);
        }

        ownedBowIDs = new List<int>();
        if (_ownedBowIDs != null && _ownedBowIDs.Length > 0)
        {
            for (int i = 0; i < _ownedBowIDs.Length; i++)
            {
                ownedBowIDs.Add(_ownedBowIDs[i]);
            }
        }
        else
        {
            ownedBowIDs.Add(0);
        }

        ownedArrowIDs = new List<int>();
        if (_ownedArrowIDs != null && _ownedArrowIDs.Length > 0)
        {
            for (int i = 0; i < _ownedArrowIDs.Length; i++)
            {
                ownedArrowIDs.Add(_ownedArrowIDs[i]);
            }
        }
        else
        {
            ownedArrowIDs.Add(0);
        }

        // The money value is used unchanged, with no default applied here.
        money = _money;

        lastSelectedCustomizationCode = _lastSelectedCustomizationCode;
    }

    public bool OwnsSkin(int ID)
    {
        return ownedSkinIDs.Contains(ID);
    }

    public bool OwnsBow(int ID)
    {
        return ownedBowIDs.Contains(ID);
    }

    public bool OwnsArrow(int ID)
    {
        return ownedArrowIDs.Contains(ID);
    }

    public void DepositMoney(int amount)
    {
        money += amount;
    }

    private void WithdrawlMoney(int amount)
    {
        money -= amount;
    }

    public bool CanAfford(int proposedAmount)
    {
        return proposedAmount <= money;
    }

    public int GetBalence()
    {
        return money;
    }

    public void MakeSkinPurchase(int purchasePrice, int itemID)
    {
        // The price and the ID are taken as given. The ID is appended even if it is already in the
        // list.
        WithdrawlMoney(purchasePrice);
        ownedSkinIDs.Add(itemID);
    }
    public void MakeBowPurchase(int purchasePrice, int itemID)
    {
        WithdrawlMoney(purchasePrice);
        ownedBowIDs.Add(itemID);
    }
    public void MakeArrowPurchase(int purchasePrice, int itemID)
    {
        WithdrawlMoney(purchasePrice);
        ownedArrowIDs.Add(itemID);
    }

    public void NewLoadOutSelected(int customizationCode)
    {
        lastSelectedCustomizationCode = customizationCode;
    }

    public int GetLastSelectedLoadout()
    {
        return lastSelectedCustomizationCode;
    }

    public int[] GetOwnedSkinIDs()
    {
        return ownedSkinIDs.ToArray();
    }
    public int[] GetOwnedBowIDs()
    {
        return ownedBowIDs.ToArray();
    }
    public int[] GetOwnedArrowIDs()
    {
        return ownedArrowIDs.ToArray();
    }

    public bool HasAllSkins()
    {
        // Only the counts are compared, not which IDs are owned. For example, 3 owned IDs against
        // 3 dictionary skins gives true.
        if(ownedSkinIDs.Count == CustomizationDictionary.NumberOfSkins())
        {
            return true;
        }
        return false;
    }
    public bool HasAllBows()
    {
        if (ownedBowIDs.Count == CustomizationDictionary.NumberOfBows())
        {
            return true;
        }
        return false;
    }
    public bool HasAllArrows()
    {
        if (ownedArrowIDs.Count == CustomizationDictionary.NumberOfArrows())
        {
            return true;
        }
        return false;
    }
}
