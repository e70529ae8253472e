using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The objectives pop-up (HUD/ObjectivePanel): one row per objective of ObjectiveModel, a copy of
/// rowTemplate, with its description, progress, reward and whether it is completed, filled when
/// the panel opens. The close cross and the full-screen close button remove it (PanelScript).
/// </summary>
public class ObjectivePanelScript : PanelScript
{
	// An inactive child laid out as one row: SpriteTexts named Description, Progress, Reward and
	// Completed.
	public GameObject rowTemplate;

	private const float ROW_SPACING = 0.1f;

	#region Unity messages
	protected override void Start()
	{
		base.Start();

		GameModel.instance.fontModel.SetAlertPanelTitleFont(title);
		SetTitle(Localization.GetLocalizedString("Objectives"));
		List<ObjectiveInfo> objectives = ObjectiveModel.instance.GetObjectiveList();
		for (int i = 0; i < objectives.Count; i++)
		{
			ObjectiveInfo objectiveInfo = objectives[i];
			GameObject row = Instantiate(rowTemplate) as GameObject;
			row.name = "Row" + objectiveInfo.objectiveID;
			row.transform.parent = rowTemplate.transform.parent;
			row.transform.localPosition = rowTemplate.transform.localPosition + Vector3.down * ROW_SPACING * i;
			row.SetActive(true);

			string reward = objectiveInfo.rewardCoins > 0 ? objectiveInfo.rewardCoins + " " + Localization.GetCoinString(objectiveInfo.rewardCoins)
				: objectiveInfo.rewardDiamonds + " " + Localization.GetDiamondString(objectiveInfo.rewardDiamonds);
			SetRowText(row, "Description", objectiveInfo.GetDescription());
			SetRowText(row, "Progress", objectiveInfo.count + "/" + objectiveInfo.targetCount);
			SetRowText(row, "Reward", reward);
			SetRowText(row, "Completed", objectiveInfo.isCompleted ? Localization.GetLocalizedString("Completed") : string.Empty);
		}
	}
	#endregion

	private void SetRowText(GameObject iRow, string iName, string iText)
	{
		SpriteText text = iRow.transform.Find(iName).GetComponent<SpriteText>();
		GameModel.instance.fontModel.SetDefaultMyraidFont(text);
		text.Text = iText;
	}
}
