using UnityEngine;

/// <summary>
/// One weapon part of the catalogue: its diamond price, its coin sell price and how many the
/// player owns. Every change of a count is announced through weaponPartCountChangedDelegate.
/// </summary>
public class WeaponPartInfo
{
	public delegate void WeaponPartCountChangedDelegate(WeaponPartID iWeaponPartID, int iCount);
	public static WeaponPartCountChangedDelegate weaponPartCountChangedDelegate;

	public WeaponPartID weaponPartID { get; private set; }
	public float diamondCost { get; private set; }
	public float sellPrice { get; private set; }
	public int count { get; private set; }

	private string englishName;

	public WeaponPartInfo(WeaponPartID iWeaponPartID, string iEnglishName, float iDiamondCost, float iSellPrice, int iCount)
	{
		this.weaponPartID = iWeaponPartID;
		this.englishName = iEnglishName;
		this.diamondCost = iDiamondCost;
		this.sellPrice = iSellPrice;
		this.count = iCount;
	}

	/// <summary>
	/// The part's name in the current language; the English name is the string table key.
	/// </summary>
	public string GetDisplayName()
	{
		return Localization.GetLocalizedString(this.englishName);
	}

	public float GetWeaponPartDiamondCost()
	{
		return this.diamondCost;
	}

	/// <summary>
	/// Adds iAmount (negative to remove); the count never drops below zero.
	/// </summary>
	public void ChangeCount(int iAmount)
	{
		this.count = Mathf.Max(0, this.count + iAmount);

		if (weaponPartCountChangedDelegate != null)
		{
			weaponPartCountChangedDelegate(this.weaponPartID, this.count);
		}
	}
}
