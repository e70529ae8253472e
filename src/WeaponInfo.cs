using UnityEngine;
using System;

/// <summary>
/// One weapon of the catalogue and the player's state of it. A weapon is either bought with
/// coins, or assembled from parts over a timed assembly (weaponParts is not empty).
/// </summary>
public class WeaponInfo
{
	#region Catalogue
	public WeaponID weaponID { get; private set; }
	public WeaponCategory weaponCategory { get; private set; }
	public float costCoins { get; private set; }
	public float upgradeCostCoins { get; private set; }
	public bool isCustomizable { get; private set; }
	public TimeSpan assembleDuration { get; private set; }
	public WeaponPartID[] weaponParts { get; private set; }

	private string englishName;
	#endregion

	#region Player state
	public bool isBought { get; private set; }
	public WeaponLevel weaponLevel { get; private set; }
	public SkinID skinID { get; private set; }
	public bool isAssembling { get; private set; }
	public DateTime assembleStartTime { get; private set; }
	#endregion

	public WeaponInfo(WeaponID iWeaponID, string iEnglishName, WeaponCategory iWeaponCategory, float iCostCoins, float iUpgradeCostCoins,
		bool iIsCustomizable, TimeSpan iAssembleDuration, WeaponPartID[] iWeaponParts)
	{
		this.weaponID = iWeaponID;
		this.englishName = iEnglishName;
		this.weaponCategory = iWeaponCategory;
		this.costCoins = iCostCoins;
		this.upgradeCostCoins = iUpgradeCostCoins;
		this.isCustomizable = iIsCustomizable;
		this.assembleDuration = iAssembleDuration;
		this.weaponParts = iWeaponParts;

		// A free coin weapon is owned from the start.
		this.isBought = (!this.NeedsAssembling() && this.costCoins <= 0);
		this.weaponLevel = WeaponLevel.Basic;
		this.skinID = SkinID.Default;
		this.isAssembling = false;
		this.assembleStartTime = new DateTime(0);
	}

	public string GetWeaponEnglishName()
	{
		return this.englishName;
	}

	/// <summary>
	/// True for a weapon that is assembled from parts instead of bought with coins.
	/// </summary>
	public bool NeedsAssembling()
	{
		return this.weaponParts.Length > 0;
	}

	/// <summary>
	/// The part at iWeaponPartIndex of the recipe, or NOT_USED past its end.
	/// </summary>
	public WeaponPartID GetWeaponPartID(int iWeaponPartIndex)
	{
		if (iWeaponPartIndex < 0 || iWeaponPartIndex >= this.weaponParts.Length)
		{
			return WeaponPartID.NOT_USED;
		}
		return this.weaponParts[iWeaponPartIndex];
	}

	/// <summary>
	/// How many of iWeaponPartID the recipe takes.
	/// </summary>
	public int GetWeaponPartCountNeeded(WeaponPartID iWeaponPartID)
	{
		int needed = 0;
		foreach (WeaponPartID partID in this.weaponParts)
		{
			if (partID == iWeaponPartID)
			{
				needed++;
			}
		}
		return needed;
	}

	/// <summary>
	/// Coins for the next level; 0 once the weapon is maxed.
	/// </summary>
	public float GetUpgradeCost()
	{
		if (this.weaponLevel == WeaponLevel.Maxed)
		{
			return 0;
		}
		return this.upgradeCostCoins;
	}

	public void SetSkinID(SkinID iSkinID)
	{
		if (this.skinID != iSkinID)
		{
			this.skinID = iSkinID;
			GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		}
	}

	#region State changes (WeaponModel)
	public void SetBought(bool iIsBought)
	{
		this.isBought = iIsBought;
	}

	public void SetWeaponLevel(WeaponLevel iWeaponLevel)
	{
		this.weaponLevel = iWeaponLevel;
	}

	public void SetAssembling(bool iIsAssembling, DateTime iAssembleStartTime)
	{
		this.isAssembling = iIsAssembling;
		this.assembleStartTime = iAssembleStartTime;
	}

	/// <summary>
	/// Restores the saved state; a saved skin that this build does not know falls back to Default.
	/// </summary>
	public void LoadState(bool iIsBought, WeaponLevel iWeaponLevel, SkinID iSkinID, bool iIsAssembling, DateTime iAssembleStartTime)
	{
		this.isBought = iIsBought || (!this.NeedsAssembling() && this.costCoins <= 0);
		this.weaponLevel = Enum.IsDefined(typeof(WeaponLevel), iWeaponLevel) ? iWeaponLevel : WeaponLevel.Basic;
		this.skinID = Enum.IsDefined(typeof(SkinID), iSkinID) ? iSkinID : SkinID.Default;
		this.isAssembling = iIsAssembling && !this.isBought;
		this.assembleStartTime = iAssembleStartTime;
	}
	#endregion

	#region Assembling
	/// <summary>
	/// Between zero and the full assembly time, as StageInfo counts a construction.
	/// </summary>
	public TimeSpan GetAssembleTimeLeft()
	{
		if (!this.isAssembling)
		{
			return TimeSpan.Zero;
		}
		TimeSpan timeLeft = this.assembleDuration - (GameModel.instance.GetCurrentUTCDateTime() - this.assembleStartTime);
		if (timeLeft < TimeSpan.Zero)
		{
			timeLeft = TimeSpan.Zero;
		}
		else if (timeLeft > this.assembleDuration)
		{
			timeLeft = this.assembleDuration;
		}
		return timeLeft;
	}

	public bool IsDoneAssembling()
	{
		return this.isAssembling && this.GetAssembleTimeLeft().TotalSeconds <= 0;
	}
	#endregion
}
