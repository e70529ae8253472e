/// <summary>
/// Shows a pop-up telling the player they lack coins or diamonds and offers two in-app purchase
/// packs plus, for some players, a free ad-based option. InitPanel must be called with the currency
/// and shortfall before the buttons or sale visuals are used, because it sets the packs that every
/// purchase handler and the bonus-sale layout read. When the panel starts, it slides down into
/// view, wires its buttons once the slide ends, and listens for language and sale events until it
/// is destroyed. Sale state changes slide a bonus banner in or out and swap the reward labels
/// between the regular layout and a crossed-out bonus layout.
/// </summary>
public class FundingPanelScript : UnityEngine.MonoBehaviour
{
    public delegate void BackgroundCloseButtonDelegate(FundingPanelScript iPanelScript);

    public delegate void CheapestButtonDelegate(FundingPanelScript iPanelScript);

    public delegate void CloseButtonDelegate(FundingPanelScript iPanelScript);

    public delegate void ValueButtonDelegate(FundingPanelScript iPanelScript);

    public UIButton backgroundCloseButton;

    public FundingPanelScript.BackgroundCloseButtonDelegate backgroundCloseButtonDelegate;

    public UnityEngine.GameObject bonusSalePanelGO;

    public tk2dButton bonusSaleButton;

    public SpriteText bonusSaleTitleText;

    public SpriteText bonusSaleTimerText;

    public BuyButtonScript buyButton;

    public UIButton cheapestButton;

    public FundingPanelScript.CheapestButtonDelegate cheapestButtonDelegate;

    public SpriteText cheapestBuyString;

    public UnityEngine.GameObject cheapestCoinIcon;

    public SpriteText cheapestDescription;

    public UnityEngine.GameObject cheapestDiamondIcon;

    public SpriteText cheapestPrice;

    public SpriteText cheapestReward;

    public tk2dSprite cheapestRewardBonusLineSprite;

    public SpriteText cheapestRewardBonusText;

    public UIButton valueButton;

    public FundingPanelScript.ValueButtonDelegate valueButtonDelegate;

    public SpriteText valueBuyString;

    public UnityEngine.GameObject valueCoinIcon;

    public SpriteText valueDescription;

    public UnityEngine.GameObject valueDiamondIcon;

    public SpriteText valuePrice;

    public SpriteText valueReward;

    public tk2dSprite valueRewardBonusLineSprite;

    public SpriteText valueRewardBonusText;

    public UIButton closeButton;

    public FundingPanelScript.CloseButtonDelegate closeButtonDelegate;

    public SpriteText title;

    public SpriteText description;

    public SpriteText freeDescription;

    public tk2dSprite freeCoinSprite;

    public tk2dSprite freeDiamondSprite;

    public UIButton freeButton;

    public UIButton iapPromoButton;

    public UnityEngine.GameObject iAPPromoPanel;

    public SpriteText iapPromoTitle;

    public SpriteText iapPromoDescription;

    public SpriteText iapPromoTimer;

    /// <summary>
    /// Set by InitPanel to the first pack of the needed currency whose amount exceeds the
    /// shortfall. It is bought by the cheapest button and read by the promo and bonus-sale layouts.
    /// </summary>
    public IAPItem cheapPackage;

    /// <summary>
    /// Set by InitPanel to pack 4, 5 or 6 of the needed currency by a random roll.
    /// </summary>
    public IAPItem valuePackage;

    public IAPConvertType iAPConvertType;

    /// <summary>
    /// Stored by InitPanel and passed unchanged, with iAPConvertType, to every PurchaseIAP call.
    /// </summary>
    public string iAPConvertNote = string.Empty;

    private bool isShowingFreePackage;

    /// <summary>
    /// Set by InitPanel. It picks which free ad runs and which localized title UpdateLanguage
    /// shows.
    /// </summary>
    private bool isDiamond;

    /// <summary>
    /// Becomes true 1.5 seconds after LoadPanel wires the buttons. Only CloseButtonHandler checks
    /// it, so the background and bonus-sale buttons can close the panel before then.
    /// </summary>
    private bool canCloseYet;

    private const float PROMO_MOVE_DUR = 0.2f;

    /// <summary>
    /// Resting local position of both reward labels. RemoveBonusSale restores it, and the sale
    /// layout places the labels 0.05 below it.
    /// </summary>
    private UnityEngine.Vector3 REGULAR_REWARD_POS = new UnityEngine.Vector3(-0.383f, -0.0403f, -0.01f);

    /// <summary>
    /// Local offset, inside each reward label, of the bonus text that AddIAPPromoPanel creates.
    /// </summary>
    private UnityEngine.Vector3 BONUS_REWARD_POS = new UnityEngine.Vector3(0.431f, -0.059f, -0.1f);

    /// <summary>
    /// The promo panel is parked at the out position in Start and slides to the in position only
    /// when AddIAPPromoPanel runs.
    /// </summary>
    private UnityEngine.Vector3 IAP_PROMO_IN_POS = new UnityEngine.Vector3(1.2f, -0.156f, 0f);

    private UnityEngine.Vector3 IAP_PROMO_OUT_POS = new UnityEngine.Vector3(1.2f, 1.91f, 0f);

    /// <summary>
    /// The bonus-sale banner moves between these two points over 0.3 seconds.
    /// </summary>
    private UnityEngine.Vector3 BONUS_SALE_IN_POS = new UnityEngine.Vector3(-0.326f, -0.9f, 0.119f);

    private UnityEngine.Vector3 BONUS_SALE_OUT_POS = new UnityEngine.Vector3(-0.326f, -0.501f, 0.119f);

    /// <summary>
    /// Reward text size outside a sale. The sale layout shrinks the labels to 0.08 and
    /// RemoveBonusSale restores this value.
    /// </summary>
    private float REGULAR_REWARD_CHAR_SIZE = 0.1f;

    private void Awake()
    {
        // On iPad the promo panel parks higher (y 2.1 instead of 1.91). Awake runs before Start,
        // so the parking in Start already uses this value.
        if (GameModel.IsIPad())
        {
            IAP_PROMO_OUT_POS = new UnityEngine.Vector3(1.2f, 2.1f, 0f);
        }
    }

    private void Start()
    {
        this.iAPPromoPanel.transform.localPosition = IAP_PROMO_OUT_POS;
        // The three subscriptions made here are removed in OnDestroy. This keeps the static events
        // from calling into a destroyed panel.
        GameModel.changedLanguageDelegate += this.UpdateLanguage;
        this.StartCoroutine(LoadPanel());
        IAPModel.instance.SetBankHasBeenShown();
        IAPModel.iAPSalesStateChangedDelegate += this.IAPSalesStateChangedHandler;
        IAPModel.iAPSalesTickDelegate += this.IAPSalesTickHandler;
    }

    private void OnDestroy()
    {
        GameModel.changedLanguageDelegate -= this.UpdateLanguage;
        IAPModel.iAPSalesStateChangedDelegate -= this.IAPSalesStateChangedHandler;
        IAPModel.iAPSalesTickDelegate -= this.IAPSalesTickHandler;
    }

    protected System.Collections.IEnumerator LoadPanel()
    {
        // Raises the panel 2 units and then springs it back down by 2 over 0.5 seconds, so it ends
        // where it was placed. The 0.5-second wait matches the slide, so no button reacts until
        // the panel has landed.
        this.transform.position += new UnityEngine.Vector3(0f, 2f, 0f);
        GHTool.MoveBy(
            this.gameObject,
            new UnityEngine.Vector3(0f, -2f, 0f),
            0.5f,
            0f,
            EZAnimation.EASING_TYPE.Spring);
        yield return new UnityEngine.WaitForSeconds(0.5f);
        // Each reference may be unassigned, and only assigned buttons get handlers.
        if (this.buyButton != null)
        {
            this.buyButton.startAnimation();
        }

        if (this.backgroundCloseButton != null)
        {
            this.backgroundCloseButton.AddInputDelegate(this.BackgroundCloseButtonHandler);
        }

        if (this.closeButton != null)
        {
            this.closeButton.AddInputDelegate(this.CloseButtonHandler);
        }

        if (this.cheapestButton != null)
        {
            this.cheapestButton.AddInputDelegate(this.CheapestButtonHandler);
        }

        if (this.valueButton != null)
        {
            this.valueButton.AddInputDelegate(this.ValueButtonHandler);
        }

        if (this.iapPromoButton != null)
        {
            this.iapPromoButton.AddInputDelegate(this.IapPromoButtonHandler);
        }

        if (this.freeButton != null)
        {
            this.freeButton.AddInputDelegate(this.FreeButtonHandler);
        }

        // If a sale is already running when the panel opens, the banner slide starts now. Any
        // pending run is stopped first so only one slide is active at a time.
        if (IAPModel.instance.isIAPSalesOn)
        {
            this.StopCoroutine("WaitAndSlideBonusSalePanel");
            this.StartCoroutine("WaitAndSlideBonusSalePanel", true);
        }

        // Starts after the 0.5-second landing, so closing by the close button becomes possible
        // about 2 seconds after the panel opens.
        this.StartCoroutine(CanCloseSoon());
    }

    private System.Collections.IEnumerator CanCloseSoon()
    {
        yield return new UnityEngine.WaitForSeconds(1.5f);
        this.canCloseYet = true;
    }

    public void InitPanel(
        bool iIsDiamond,
        float iAmountNeeded,
        IAPConvertType iIAPConvertType,
        string iIAPConversionNote)
    {
        // The fail sound plays as soon as the panel is filled in, signalling the shortfall.
        SoundManager.instance.PlaySound(SoundEnum.soundFail);
        this.cheapPackage = IAPItem.coins1;
        var firstPack = IAPItem.coins1;
        var lastPack = IAPItem.coins6;
        this.isDiamond = iIsDiamond;
        if (iIsDiamond)
        {
            firstPack = IAPItem.diamonds1;
            lastPack = IAPItem.diamonds6;
            this.cheapPackage = IAPItem.diamonds1;
        }

        // Scans firstPack to lastPack in enum order and takes the first whose amount is strictly
        // greater than the need. This relies on the enum values between those bounds being
        // contiguous and rising in amount. With packs of 100 and 250, a need of 100 picks 250. If
        // no pack exceeds the need, cheapPackage keeps the first pack of the needed currency.
        for (var i = (int)firstPack; i <= (int)lastPack; i++)
        {
            if (iAmountNeeded < IAPModel.GetIAPAmount((IAPItem)i))
            {
                this.cheapPackage = (IAPItem)i;
                break;
            }
        }

        // Random.value lies in [0, 1]. Below 0.35 picks pack 5 (about 35%), from 0.35 to below
        // 0.65 picks pack 6 (about 30%), and otherwise pack 4 stays (about 35%). For example, a
        // roll of 0.5 gives pack 6.
        var valueRoll = UnityEngine.Random.value;
        if (iIsDiamond)
        {
            this.valuePackage = IAPItem.diamonds4;
        }
        else
        {
            this.valuePackage = IAPItem.coins4;
        }

        if (valueRoll < 0.35f)
        {
            if (iIsDiamond)
            {
                this.valuePackage = IAPItem.diamonds5;
            }
            else
            {
                this.valuePackage = IAPItem.coins5;
            }
        }
        else
        {
            if (valueRoll < 0.65f)
            {
                if (iIsDiamond)
                {
                    this.valuePackage = IAPItem.diamonds6;
                }
                else
                {
                    this.valuePackage = IAPItem.coins6;
                }
            }
        }

        if (iIsDiamond)
        {
            this.SetTitle(Localization.GetLocalizedString("No Enough Diamonds"), true);
        }
        else
        {
            this.SetTitle(Localization.GetLocalizedString("No Enough Coins"), true);
        }

        // The shortfall is rounded up, so a need of 12.3 shows as 13.
        this.SetDescription(
            Localization.GetLocalizedString("Need " + UnityEngine.Mathf.CeilToInt(iAmountNeeded) + " More!"),
            true);
        this.iAPConvertNote = iIAPConversionNote;
        this.iAPConvertType = iIAPConvertType;
        this.SetCheapestDescription(Localization.GetLocalizedString("Just Enough"));
        this.SetCheapestPrice(IAPModel.instance.GetIAPFormattedPrice(this.cheapPackage));
        // Appending string.Empty turns the pack amount into the label text.
        this.SetCheapestReward(IAPModel.GetIAPAmount(this.cheapPackage) + string.Empty);
        this.SetValueDescription(Localization.GetLocalizedString("Best Value"));
        this.SetValuePrice(IAPModel.instance.GetIAPFormattedPrice(this.valuePackage));
        this.SetValueReward(IAPModel.GetIAPAmount(this.valuePackage) + string.Empty);
        this.SetBuy(Localization.GetLocalizedString("BUY"));
        this.SetIcon(iIsDiamond);
        // Players for whom IsACheapPlayer is true see the free option with the icon of the needed
        // currency. For everyone else, the free button's parent object is hidden as a whole.
        if (GameModel.instance.playerModel.playerInfo.IsACheapPlayer())
        {
            if (iIsDiamond)
            {
                this.freeCoinSprite.gameObject.SetActive(false);
                this.freeDiamondSprite.gameObject.SetActive(true);
            }
            else
            {
                this.freeCoinSprite.gameObject.SetActive(true);
                this.freeDiamondSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            this.freeButton.transform.parent.gameObject.SetActive(false);
        }

        // The sale button hit-tests with the HUD camera. A press closes this panel and opens the
        // store tab.
        this.bonusSaleButton.viewCamera = HUD.instance.hudCamera;
        this.bonusSaleButton.ButtonPressedEvent += this.BonusSalePanelButtonHandler;
        // Puts the rewards in the non-sale layout. The banner slide-in comes later, from LoadPanel
        // or a sale event.
        this.RemoveBonusSale();
        // Applies the current language's fonts and ID-keyed strings. This replaces the title, buy
        // and pack description texts set above.
        this.UpdateLanguage(GameModel.language);
    }

    /// <summary>
    /// Only taps count. The delegate and the click sound run on every tap, but the panel is
    /// destroyed only once canCloseYet is true.
    /// </summary>
    private void CloseButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (this.closeButtonDelegate != null)
            {
                this.closeButtonDelegate(this);
            }

            SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
            if (this.gameObject != null && this.canCloseYet)
            {
                UnityEngine.Object.Destroy(this.gameObject);
            }

            return;
        }
    }

    /// <summary>
    /// Unlike the close button, this destroys the panel on the first tap, without waiting for
    /// canCloseYet.
    /// </summary>
    private void BackgroundCloseButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (this.backgroundCloseButtonDelegate != null)
            {
                this.backgroundCloseButtonDelegate(this);
            }

            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Starts the purchase with the stored conversion type and note. The panel itself stays open.
    /// </summary>
    private void CheapestButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
            IAPModel.instance.PurchaseIAP(this.cheapPackage, this.iAPConvertType, this.iAPConvertNote);
        }
    }

    private void ValueButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
            IAPModel.instance.PurchaseIAP(this.valuePackage, this.iAPConvertType, this.iAPConvertNote);
        }
    }

    /// <summary>
    /// Runs the free diamond ad or the free coin ad, depending on the currency chosen in InitPanel.
    /// </summary>
    private void FreeButtonHandler(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
            if (this.isDiamond)
            {
                AdsModel.instance.DoNextFreeDiamondAds();
            }
            else
            {
                AdsModel.instance.DoNextFreeCoinAds();
            }
        }
    }

    public void SetTitle(string iString, bool iUpdatePosition)
    {
        this.title.Text = iString;
    }

    public void SetDescription(string iDescription, bool iUpdatePosition)
    {
        this.description.Text = iDescription;
    }

    /// <summary>
    /// Both buy buttons get the same label.
    /// </summary>
    public void SetBuy(string iText)
    {
        this.cheapestBuyString.Text = iText;
        this.valueBuyString.Text = iText;
    }

    /// <summary>
    /// Moves the needed currency's icons 0.02 toward the camera on local z and gives both reward
    /// labels that currency's font. The offset is added, not set, so each call moves the icons
    /// further.
    /// </summary>
    public void SetIcon(bool iIsDiamond)
    {
        var fontModel = GameModel.instance.fontModel;
        if (iIsDiamond)
        {
            if (this.cheapestDiamondIcon != null)
            {
                this.cheapestDiamondIcon.transform.localPosition += new UnityEngine.Vector3(0f, 0f, -0.02f);
            }

            if (this.valueDiamondIcon != null)
            {
                this.valueDiamondIcon.transform.localPosition += new UnityEngine.Vector3(0f, 0f, -0.02f);
            }

            if (this.cheapestReward != null)
            {
                this.cheapestReward.SetFont(fontModel.diamondFont, fontModel.diamondMaterial);
            }

            if (this.valueReward != null)
            {
                this.valueReward.SetFont(fontModel.diamondFont, fontModel.diamondMaterial);
            }
        }
        else
        {
            if (this.cheapestCoinIcon != null)
            {
                this.cheapestCoinIcon.transform.localPosition += new UnityEngine.Vector3(0f, 0f, -0.02f);
            }

            if (this.valueCoinIcon != null)
            {
                this.valueCoinIcon.transform.localPosition += new UnityEngine.Vector3(0f, 0f, -0.02f);
            }

            if (this.cheapestReward != null)
            {
                this.cheapestReward.SetFont(fontModel.coinFont, fontModel.coinMaterial);
            }

            if (this.valueReward != null)
            {
                this.valueReward.SetFont(fontModel.coinFont, fontModel.coinMaterial);
            }
        }
    }

    private void SetCheapestDescription(string iText)
    {
        this.cheapestDescription.Text = iText;
    }

    private void SetCheapestPrice(string iText)
    {
        this.cheapestPrice.Text = iText;
    }

    private void SetCheapestReward(string iText)
    {
        this.cheapestReward.Text = iText;
    }

    private void SetValueDescription(string iText)
    {
        this.valueDescription.Text = iText;
    }

    private void SetValuePrice(string iText)
    {
        this.valuePrice.Text = iText;
    }

    private void SetValueReward(string iText)
    {
        this.valueReward.Text = iText;
    }

    /// <summary>
    /// Slides the promo panel in, then adds a bonus label under each reward label. Pass 0 covers
    /// the value pack and pass 1 the cheap pack, so the coins6 default is always replaced. The
    /// bonus shows the extra amount, amount times (multiplier − 1): 500 with a multiplier of 1.5
    /// shows "+250". If the prefab fails to load, no bonus text is added.
    /// </summary>
    public void AddIAPPromoPanel()
    {
        GHTool.MoveTo(this.iAPPromoPanel, this.IAP_PROMO_IN_POS, PROMO_MOVE_DUR);
        this.StartCoroutine(StartTimer());
        for (var i = 0; i < 2; i++)
        {
            UnityEngine.GameObject rewardLabel = null;
            var iAPItem = IAPItem.coins6;
            if (i == 0)
            {
                rewardLabel = this.valueReward.gameObject;
                iAPItem = this.valuePackage;
            }
            else
            {
                if (i == 1)
                {
                    rewardLabel = this.cheapestReward.gameObject;
                    iAPItem = this.cheapPackage;
                }
            }

            var bonusTextPrefab =
                UnityEngine.Resources.Load("Misc/IapBonusRewardTextPrefab") as UnityEngine.GameObject;
            if (bonusTextPrefab != null)
            {
                var spriteText =
                    (UnityEngine.Object.Instantiate(bonusTextPrefab) as UnityEngine.GameObject).GetComponent<SpriteText>();
                if (spriteText != null)
                {
                    spriteText.Text = "+"
                                      + IAPModel.GetIAPAmount(iAPItem)
                                      * (IAPModel.instance.GetIAPPromotionMultiplier() - 1f);
                    // The label is parented before its local position is set, so BONUS_REWARD_POS
                    // is measured from the reward label.
                    spriteText.transform.parent = rewardLabel.transform;
                    spriteText.transform.localPosition = this.BONUS_REWARD_POS;
                }
            }
        }
    }

    private System.Collections.IEnumerator StartTimer()
    {
        yield return null;
    }

    private void IapPromoButtonHandler(ref POINTER_INFO ptr)
    {
    }
    
    /// <summary>
    /// Restarts the banner slide when a sale turns on. Stopping first keeps repeated "on" events
    /// from queuing several slides.
    /// </summary>
    private void IAPSalesStateChangedHandler(bool iIsIAPSalesOn, bool iIsFirstTimeBonus)
    {
        if (iIsIAPSalesOn)
        {
            this.StopCoroutine("WaitAndSlideBonusSalePanel");
            this.StartCoroutine("WaitAndSlideBonusSalePanel");
            return;
        }

        // When a sale ends, a pending slide-in is stopped, the panel slides out and the rewards
        // return to their regular size and position.
        this.StopCoroutine("WaitAndSlideBonusSalePanel");
        GHTool.MoveTo(this.bonusSalePanelGO, this.BONUS_SALE_OUT_POS, 0.3f);
        this.RemoveBonusSale();
    }

    /// <summary>
    /// Each sale tick rewrites the banner timer as hours, minutes and seconds left.
    /// </summary>
    private void IAPSalesTickHandler(System.TimeSpan iTimeLeft)
    {
        this.bonusSaleTimerText.Text = GHTool.ShowTimeSpanHoursMinutesSeconds(iTimeLeft);
    }

    /// <summary>
    /// After a 1.2-second delay, resets the layout, then shows each pack's sale amount as 1.5 times
    /// its base, truncated: 250 gives 375 and 101 gives 151. The regular amounts shrink and drop,
    /// with a line sized to them drawn through them. After another 0.5 seconds the banner slides in
    /// over 0.3 seconds, and the loud sound plays when the slide ends.
    /// </summary>
    private System.Collections.IEnumerator WaitAndSlideBonusSalePanel()
    {
        yield return new UnityEngine.WaitForSeconds(1.2f);
        SoundManager.instance.PlaySound(SoundEnum.soundGetItem);
        this.RemoveBonusSale();
        this.cheapestRewardBonusText.transform.localPosition = new UnityEngine.Vector3(-0.383f, 0f, -0.01f);
        this.valueRewardBonusText.transform.localPosition = new UnityEngine.Vector3(-0.383f, 0f, -0.01f);
        this.cheapestRewardBonusText.Text =
            (int)(IAPModel.GetIAPAmount(this.cheapPackage) * 1.5f) + string.Empty;
        this.valueRewardBonusText.Text = (int)(IAPModel.GetIAPAmount(this.valuePackage) * 1.5f) + string.Empty;
        // Both packs share the currency InitPanel chose, so checking the cheap pack decides the
        // font of both bonus texts.
        if (this.cheapPackage == IAPItem.diamonds1 || this.cheapPackage == IAPItem.diamonds2
                                                   || this.cheapPackage == IAPItem.diamonds3
            || this.cheapPackage == IAPItem.diamonds4 || this.cheapPackage == IAPItem.diamonds5
                                                      || this.cheapPackage == IAPItem.diamonds6)
        {
            var fontModel = GameModel.instance.fontModel;
            this.cheapestRewardBonusText.SetFont(fontModel.diamondFont, fontModel.diamondMaterial);
            this.valueRewardBonusText.SetFont(fontModel.diamondFont, fontModel.diamondMaterial);
        }

        // The regular rewards shrink to 0.08 and drop 0.05 below their resting position, which
        // makes room for the bonus amounts.
        this.cheapestReward.SetCharacterSize(0.08f);
        this.cheapestReward.transform.localPosition = new UnityEngine.Vector3(
            this.REGULAR_REWARD_POS.x,
            this.REGULAR_REWARD_POS.y - 0.05f,
            this.REGULAR_REWARD_POS.z);
        this.valueReward.SetCharacterSize(0.08f);
        this.valueReward.transform.localPosition = new UnityEngine.Vector3(
            this.REGULAR_REWARD_POS.x,
            this.REGULAR_REWARD_POS.y - 0.05f,
            this.REGULAR_REWARD_POS.z);
        // The line length follows the reward text's width, at 160 scale units per unit of width. A
        // width of 0.3 gives an x scale of 48.
        var lineCheapScale = this.cheapestRewardBonusLineSprite.scale;
        lineCheapScale.x = 160f * this.cheapestReward.TotalWidth;
        this.cheapestRewardBonusLineSprite.scale = lineCheapScale;
        this.cheapestRewardBonusLineSprite.transform.localPosition = new UnityEngine.Vector3(-0.383f, -0.105f, -0.06f);
        var lineValueScale = this.valueRewardBonusLineSprite.scale;
        lineValueScale.x = 160f * this.valueReward.TotalWidth;
        this.valueRewardBonusLineSprite.scale = lineValueScale;
        this.valueRewardBonusLineSprite.transform.localPosition = new UnityEngine.Vector3(-0.383f, -0.105f, -0.06f);
        yield return new UnityEngine.WaitForSeconds(0.5f);
        GHTool.MoveTo(this.bonusSalePanelGO, this.BONUS_SALE_IN_POS, 0.3f);
        yield return new UnityEngine.WaitForSeconds(0.3f);
        SoundManager.instance.PlaySound(SoundEnum.soundNotificationLoud);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the close delegate and the store tab still
    /// run after it is called.
    /// </summary>
    private void BonusSalePanelButtonHandler(tk2dButton iButton)
    {
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
            if (this.closeButtonDelegate != null)
            {
                this.closeButtonDelegate(this);
            }
        }

        HUD.instance.OpenMainMenuToTab(HUDTab.Store);
    }

    /// <summary>
    /// Slides the banner out, parks the bonus lines and texts off screen, and restores the regular
    /// reward size and position. It is called on init, when a sale ends, and at the start of each
    /// slide, so the sale layout always starts from this state.
    /// </summary>
    private void RemoveBonusSale()
    {
        GHTool.MoveTo(this.bonusSalePanelGO, this.BONUS_SALE_OUT_POS, 0.3f);
        this.cheapestRewardBonusLineSprite.transform.localPosition = GHConst.POS_OFF_SCREEN;
        this.valueRewardBonusLineSprite.transform.localPosition = GHConst.POS_OFF_SCREEN;
        this.cheapestRewardBonusText.transform.localPosition = GHConst.POS_OFF_SCREEN;
        this.valueRewardBonusText.transform.localPosition = GHConst.POS_OFF_SCREEN;
        this.cheapestReward.SetCharacterSize(this.REGULAR_REWARD_CHAR_SIZE);
        this.cheapestReward.transform.localPosition = this.REGULAR_REWARD_POS;
        this.valueReward.SetCharacterSize(this.REGULAR_REWARD_CHAR_SIZE);
        this.valueReward.transform.localPosition = this.REGULAR_REWARD_POS;
    }

    /// <summary>
    /// Blanks each label, applies the fonts for the current language, then fills the labels by
    /// numeric localization ID. The title ID depends on isDiamond, so it is right only after
    /// InitPanel has set it. Prices, reward amounts and the timer are left unchanged.
    /// </summary>
    private void UpdateLanguage(Language iLanguage)
    {
        this.title.Text = string.Empty;
        this.description.Text = string.Empty;
        this.cheapestBuyString.Text = string.Empty;
        this.cheapestDescription.Text = string.Empty;
        this.valueBuyString.Text = string.Empty;
        this.valueDescription.Text = string.Empty;
        this.freeDescription.Text = string.Empty;
        this.bonusSaleTitleText.Text = string.Empty;
        var fontModel = GameModel.instance.fontModel;
        fontModel.SetAlertPanelTitleFont(this.title);
        fontModel.SetAlertPanelDescriptionFont(this.description);
        fontModel.SetFundingPanelBuyButtonFont(this.cheapestBuyString);
        fontModel.SetFundingPanelCheapestBuyDescriptionFont(this.cheapestDescription);
        fontModel.SetFundingPanelBuyButtonFont(this.valueBuyString);
        fontModel.SetFundingPanelValueBuyDescriptionFont(this.valueDescription);
        fontModel.SetFundingPanelFreeFont(this.freeDescription);
        fontModel.SetDefaultMyraidFont(this.bonusSaleTitleText);
        if (this.isDiamond)
        {
            this.title.Text = Localization.GetLocalizedString(62);
        }
        else
        {
            this.title.Text = Localization.GetLocalizedString(58);
        }

        this.cheapestBuyString.Text = Localization.GetLocalizedString(192);
        this.cheapestDescription.Text = Localization.GetLocalizedString(60);
        this.valueBuyString.Text = Localization.GetLocalizedString(192);
        this.valueDescription.Text = Localization.GetLocalizedString(61);
        this.freeDescription.Text = Localization.GetLocalizedString(126);
        this.bonusSaleTitleText.Text = Localization.GetLocalizedString(224);
    }
}
