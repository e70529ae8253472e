using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives each kind of text its font and font material (EZ GUI fonts: a TextAsset with the glyph
/// layout and the material of the glyph sheet), loaded from Resources "Fonts/". The languages with
/// their own scripts (Japanese, Korean, Chinese, Russian) use the same typefaces from their own
/// folder, "Fonts/&lt;Language&gt;/". The coin and diamond number fonts are the same in every language.
/// Sits on the GameModel object (GameModel.instance.fontModel).
/// </summary>
public class FontModel : MonoBehaviour
{
	#region Properties
	private const string FONT_FOLDER = "Fonts/";
	private const string REGULAR = "MyriadPro";
	private const string BOLD = "MyriadProBold";
	private const string BLACK = "MyriadProBlack";
	private const string BUBBLE = "BossTalkBubble";

	public TextAsset coinFont;
	public Material coinMaterial;
	public TextAsset diamondFont;
	public Material diamondMaterial;
	private TextAsset diamondStoreFont;
	private Material diamondStoreMaterial;

	private Dictionary<string, TextAsset> fonts = new Dictionary<string, TextAsset>();
	private Dictionary<string, Material> materials = new Dictionary<string, Material>();
	#endregion

	private void Awake()
	{
		if (this.coinFont == null)
		{
			this.coinFont = this.LoadFont(FONT_FOLDER + "CoinFont");
		}
		if (this.coinMaterial == null)
		{
			this.coinMaterial = this.LoadMaterial(FONT_FOLDER + "CoinFont");
		}
		if (this.diamondFont == null)
		{
			this.diamondFont = this.LoadFont(FONT_FOLDER + "DiamondFont");
		}
		if (this.diamondMaterial == null)
		{
			this.diamondMaterial = this.LoadMaterial(FONT_FOLDER + "DiamondFont");
		}
		this.diamondStoreFont = this.LoadFont(FONT_FOLDER + "DiamondStoreFont");
		this.diamondStoreMaterial = this.LoadMaterial(FONT_FOLDER + "DiamondStoreFont");
	}

	#region Number fonts
	public TextAsset GetDiamondStoreFont()
	{
		return this.diamondStoreFont;
	}

	public Material GetDiamondStoreMaterial()
	{
		return this.diamondStoreMaterial;
	}
	#endregion

	#region Alert panel
	public void SetAlertPanelTitleFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetAlertPanelDescriptionFont(SpriteText iText)
	{
		this.SetFont(iText, REGULAR);
	}

	public void SetAlertPanelOkayFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetAlertPanelCancelFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetDefaultMyraidFont(SpriteText iText)
	{
		this.SetFont(iText, REGULAR);
	}
	#endregion

	#region Funding panel
	public void SetFundingPanelBuyButtonFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetFundingPanelCheapestBuyDescriptionFont(SpriteText iText)
	{
		this.SetFont(iText, REGULAR);
	}

	public void SetFundingPanelValueBuyDescriptionFont(SpriteText iText)
	{
		this.SetFont(iText, REGULAR);
	}

	public void SetFundingPanelFreeFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}
	#endregion

	#region HUD
	public void SetHUDBossIconFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetHUDMultiplierDescriptionFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetHUDStoreIconFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetIntroFont(SpriteText iText)
	{
		this.SetFont(iText, BLACK);
	}

	public void SetBossTalkBubbleFont(SpriteText iText)
	{
		this.SetFont(iText, BUBBLE);
	}
	#endregion

	#region Inventory panel
	public void SetInventoryPanelTitleFont(SpriteText iText)
	{
		this.SetFont(iText, BLACK);
	}

	public void SetInventoryPanelBuySellFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}
	#endregion

	#region Level up panel
	public void SetLevelUpPanelCongratulationFont(SpriteText iText)
	{
		this.SetFont(iText, BLACK);
	}

	public void SetLevelUpPanelBonusLabelFont(SpriteText iText)
	{
		this.SetFont(iText, BOLD);
	}

	public void SetLevelUpPanelRankFont(SpriteText iText)
	{
		this.SetFont(iText, BLACK);
	}
	#endregion

	#region Loading
	/// <summary>
	/// Gives the text the typeface's font for the current language.
	/// </summary>
	private void SetFont(SpriteText iText, string iTypeface)
	{
		if (iText == null)
		{
			return;
		}
		string aPath = GetFontPath(iTypeface, GameModel.language);
		iText.SetFont(this.LoadFont(aPath), this.LoadMaterial(aPath));
	}

	private static string GetFontPath(string iTypeface, Language iLanguage)
	{
		switch (iLanguage)
		{
			case Language.Japanese:
			case Language.Korean:
			case Language.ChineseSimp:
			case Language.Russian:
				return FONT_FOLDER + iLanguage + "/" + iTypeface;
			default:
				return FONT_FOLDER + iTypeface;
		}
	}

	/// <summary>
	/// The font file at the path; a blank font named after the path when there is none (the art
	/// is not part of the project).
	/// </summary>
	private TextAsset LoadFont(string iPath)
	{
		TextAsset aFont;
		if (!this.fonts.TryGetValue(iPath, out aFont) || aFont == null)
		{
			aFont = Resources.Load(iPath, typeof(TextAsset)) as TextAsset;
			if (aFont == null)
			{
				aFont = new TextAsset();
				aFont.name = iPath;
			}
			this.fonts[iPath] = aFont;
		}
		return aFont;
	}

	private Material LoadMaterial(string iPath)
	{
		Material aMaterial;
		if (!this.materials.TryGetValue(iPath, out aMaterial) || aMaterial == null)
		{
			aMaterial = Resources.Load(iPath, typeof(Material)) as Material;
			this.materials[iPath] = aMaterial;
		}
		return aMaterial;
	}
	#endregion
}
