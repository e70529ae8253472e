using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "What's New" pop-up shown after the game was updated: a title, a row of the new weapons
/// (icon and name, one copy of newItemTemplate each) and a description. Its okay button and the
/// full-screen close button behind it remove the panel (PanelScript).
/// </summary>
public class WhatsNewPanelScript : PanelScript
{
	// An inactive child laid out as one item: a tk2dSprite icon and a SpriteText name.
	public GameObject newItemTemplate;

	private const float ITEM_SPACING = 0.35f;
	private List<GameObject> newItems = new List<GameObject>();

	#region Unity messages
	private void Awake()
	{
		// The fonts go on before the creator sets the texts, right after instantiating the panel.
		FontModel fontModel = GameModel.instance.fontModel;
		fontModel.SetAlertPanelTitleFont(title);
		fontModel.SetAlertPanelDescriptionFont(description);
		fontModel.SetAlertPanelOkayFont(yesButtonText);

		if (newItemTemplate != null)
		{
			newItemTemplate.SetActive(false);
		}
	}

	protected override void Start()
	{
		base.Start();

		SetYesButtonText(Localization.GetLocalizedString(91));
	}
	#endregion

	/// <summary>
	/// Adds a new weapon to the row. UpdateItemsPosition lays the row out once all are added.
	/// </summary>
	public void AddNewItem(WeaponID iWeaponID)
	{
		if (newItemTemplate == null)
		{
			return;
		}

		GameObject newItem = Instantiate(newItemTemplate) as GameObject;
		newItem.name = "NewItem" + iWeaponID;
		newItem.transform.parent = newItemTemplate.transform.parent;
		newItem.transform.localPosition = newItemTemplate.transform.localPosition;
		newItem.transform.localScale = newItemTemplate.transform.localScale;
		newItem.SetActive(true);

		tk2dSprite icon = newItem.GetComponentInChildren<tk2dSprite>();
		if (icon != null)
		{
			GHTool.ChangeSprite(icon, "icon" + iWeaponID);
		}

		SpriteText itemName = newItem.GetComponentInChildren<SpriteText>();
		if (itemName != null)
		{
			WeaponInfo weaponInfo = GameModel.instance.GetWeaponInfo(iWeaponID);
			if (weaponInfo != null)
			{
				itemName.Text = Localization.GetLocalizedString(weaponInfo.GetWeaponEnglishName());
			}
			else
			{
				itemName.Text = iWeaponID.ToString();
			}
		}

		newItems.Add(newItem);
	}

	/// <summary>
	/// Centres the row of new items on the template's position, ITEM_SPACING apart.
	/// </summary>
	public void UpdateItemsPosition()
	{
		if (newItemTemplate == null)
		{
			return;
		}

		Vector3 center = newItemTemplate.transform.localPosition;
		float firstX = center.x - (newItems.Count - 1) * ITEM_SPACING / 2f;
		for (int i = 0; i < newItems.Count; i++)
		{
			newItems[i].transform.localPosition = new Vector3(firstX + i * ITEM_SPACING, center.y, center.z);
		}
	}
}
