/*
 * A bank menu entry that shows one in-app purchase's reward amount and price, forwards taps to a
 * caller-supplied delegate when the device has internet, and switches to a crossed-out bonus
 * layout during sales. Awake records the prefab's reward layout. InitScript then sets the item,
 * fills default prices and subscribes to IAPModel's static events, which OnDestroy removes. When
 * IAPModel reports loaded, prices are replaced with server-formatted ones, and sales-state changes
 * create or remove the bonus text and crossout line. A separately supplied hot icon can be pulsed
 * by a coroutine while the main menu is open.
 */
using UnityEngine;
using System.Collections;

public class BankMenuItemScript : MonoBehaviour {
    public delegate void BankMenuItemClickedDelegate(BankItemID iBankItemID);
    public SpriteText itemPrice;
    public SpriteText itemReward;
    public UIButton clickArea;
    public BankItemID bankItemID = BankItemID.None;
    public BankMenuItemClickedDelegate bankMenuItemClickedDelegate;
    private readonly Vector3 HOT_ICON_POS = new Vector3(-0.19f, -0.08f, -0.05f);
    private readonly Vector3 BONUS_REWARD_POS = new Vector3(-0.181f, -0.009f, -0.06f);
    /// <summary>
    /// The initializers are overwritten in Awake with itemReward's own layout, which InitScript and
    /// RemoveStoreBonusSale restore after the bonus layout has shrunk and moved the reward text.
    /// </summary>
    private Vector3 REGULAR_REWARD_POS = new Vector3(-0.181f, -0.028f, -0.063f);
    private float REGULAR_REWARD_CHAR_SIZE = 0.085f;
    private GameObject hotIcon;
    private SpriteText bonusItemRewardText;
    private tk2dSprite crossoutLineSprite;
    
    protected void Awake() {
        // Captured before any bonus layout changes itemReward, so the values stay the regular ones
        // to return to.
        REGULAR_REWARD_POS = itemReward.transform.localPosition;
        REGULAR_REWARD_CHAR_SIZE = itemReward.characterSize;
    }
    
    protected void OnDestroy() {
        // The static events hold references to this instance's handlers, so without removing them
        // a destroyed item would still be called on later IAP events.
        IAPModel.iAPLoadedDelegate -= IAPLoadedHandler;
        IAPModel.iAPSalesStateChangedDelegate -= IAPSalesStateChangedHandler;
    }
    
    public void InitScript(BankItemID iBankItemID, BankMenuItemClickedDelegate iBankMenuItemClickedDelegate) {
        bankItemID = iBankItemID;

        // Default prices fill the labels until IAPModel raises its loaded event, which calls
        // UpdatePrice(true) for server prices.
        UpdatePrice(false);

        // FreeCoin and Info keep the layout set on the prefab; only purchasable items are reset to
        // the captured regular size and position.
        if (iBankItemID != BankItemID.FreeCoin && iBankItemID != BankItemID.Info) {
            itemReward.SetCharacterSize(REGULAR_REWARD_CHAR_SIZE);
            itemReward.transform.localPosition = REGULAR_REWARD_POS;            
        }
        
        clickArea.AddInputDelegate(BankMenuItemHandler);
        bankMenuItemClickedDelegate += iBankMenuItemClickedDelegate;

        // Subscribed after bankItemID is set, so the handlers act on the right item.
        IAPModel.iAPLoadedDelegate += IAPLoadedHandler;        
        IAPModel.iAPSalesStateChangedDelegate += IAPSalesStateChangedHandler;
    }
    
    /// <summary>
    /// For an amount of 500 the reward reads "x500". FreeCoin and Info first go through the coins1
    /// fallback of ConvertToIAPItem, then have their reward cleared and their price replaced with
    /// the localized FREE text in the store icon font.
    /// </summary>
    public void UpdatePrice(bool iUseServerPrice) {
        IAPItem iAPItem = ConvertToIAPItem(bankItemID);
        
        itemReward.Text = "x" + IAPModel.GetIAPAmount(iAPItem);
        
        if (iUseServerPrice) {
            itemPrice.Text = IAPModel.instance.GetIAPFormattedPrice(iAPItem);
        }
        else {
            itemPrice.Text = IAPModel.GetDefaultFormattedPrice(iAPItem);
        }
        
        if (bankItemID == BankItemID.FreeCoin) {
            GameModel.instance.fontModel.SetHUDStoreIconFont(itemPrice);
            itemReward.Text = string.Empty;
            itemPrice.Text = Localization.GetLocalizedString("FREE");
            itemPrice.SetCharacterSize(0.12f);
        }
        else if (bankItemID == BankItemID.Info) {
            GameModel.instance.fontModel.SetHUDStoreIconFont(itemPrice);
            itemReward.Text = string.Empty;
            itemPrice.Text = Localization.GetLocalizedString("FREE");
            itemPrice.SetCharacterSize(0.12f);
        }
    }
    
    /// <summary>
    /// Coins1 to Coins6 and Diamonds1 to Diamonds6 map to the matching IAPItem; any other id, such
    /// as None, FreeCoin or Info, falls back to coins1.
    /// </summary>
    public static IAPItem ConvertToIAPItem(BankItemID iBankItemID) {
        IAPItem iapItem = IAPItem.coins1;
        
        if (iBankItemID == BankItemID.Coins1) {
            iapItem = IAPItem.coins1;
        }
        else if (iBankItemID == BankItemID.Coins2) {
            iapItem = IAPItem.coins2;
        }
        else if (iBankItemID == BankItemID.Coins3) {
            iapItem = IAPItem.coins3;
        }
        else if (iBankItemID == BankItemID.Coins4) {
            iapItem = IAPItem.coins4;
        }
        else if (iBankItemID == BankItemID.Coins5) {
            iapItem = IAPItem.coins5;
        }
        else if (iBankItemID == BankItemID.Coins6) {
            iapItem = IAPItem.coins6;
        }
        else if (iBankItemID == BankItemID.Diamonds1) {
            iapItem = IAPItem.diamonds1;
        }
        else if (iBankItemID == BankItemID.Diamonds2) {
            iapItem = IAPItem.diamonds2;
        }
        else if (iBankItemID == BankItemID.Diamonds3) {
            iapItem = IAPItem.diamonds3;
        }
        else if (iBankItemID == BankItemID.Diamonds4) {
            iapItem = IAPItem.diamonds4;
        }
        else if (iBankItemID == BankItemID.Diamonds5) {
            iapItem = IAPItem.diamonds5;
        }
        else if (iBankItemID == BankItemID.Diamonds6) {
            iapItem = IAPItem.diamonds6;
        }        
        
        return iapItem;
    }
    
    private void CreateStoreBonusSale() {
        RemoveStoreBonusSale(); // in case there's a previous set
        
        // Both objects come from main-menu prefabs and are parented to this item, so they follow
        // its transform and are destroyed along with it.
        bonusItemRewardText = Instantiate(HUD.instance.mainMenu.prefabStoreRewardBonusText) as SpriteText;
        crossoutLineSprite = Instantiate(HUD.instance.mainMenu.prefabStoreRewardBonusLine) as tk2dSprite;
        
        bonusItemRewardText.transform.parent = transform;
        crossoutLineSprite.transform.parent = transform;
        
        IAPItem iapItem = ConvertToIAPItem(bankItemID);
        
        // The bonus amount is the base amount times the promotion multiplier: 500 with a
        // multiplier of 2 shows "x1000".
        bonusItemRewardText.Text = "x" + (IAPModel.GetIAPAmount(iapItem) * IAPModel.instance.GetIAPPromotionMultiplier());
        bonusItemRewardText.transform.localPosition = BONUS_REWARD_POS;
        
        // Only diamond items get the diamond store font on the bonus text; coin items keep the
        // prefab's font.
        if (bankItemID == BankItemID.Diamonds1 ||
            bankItemID == BankItemID.Diamonds2 ||
            bankItemID == BankItemID.Diamonds3 ||
            bankItemID == BankItemID.Diamonds4 ||
            bankItemID == BankItemID.Diamonds5 ||
            bankItemID == BankItemID.Diamonds6) {
            
            FontModel fontModel = GameModel.instance.fontModel;
            bonusItemRewardText.SetFont(fontModel.GetDiamondStoreFont(), fontModel.GetDiamondStoreMaterial());
        }

        // The regular reward becomes the smaller, lower "old" amount: size 0.06, moved 0.05 below
        // its regular position so the bonus text can sit above it.
        itemReward.SetCharacterSize(0.06f);
        itemReward.transform.localPosition = new Vector3(REGULAR_REWARD_POS.x,
                                                         REGULAR_REWARD_POS.y - 0.05f,
                                                         REGULAR_REWARD_POS.z
                                                         );
        
        Vector3 stretchCrossoutLineVec3 = crossoutLineSprite.scale;
        // The crossout line's x scale follows the shrunk reward's rendered width, so a TotalWidth
        // of 0.3 gives a scale of 48; it must run after the resize above for the width to match.
        stretchCrossoutLineVec3.x = 160.0f * itemReward.TotalWidth;
        crossoutLineSprite.scale = stretchCrossoutLineVec3;
        
        //position the sprite 
        crossoutLineSprite.transform.localPosition = new Vector3(-0.1815f,
                                                                 -0.089f,
                                                                 -0.1f);

    }
    
    /// <summary>
    /// Acts only for coin and diamond items; for others nothing is destroyed or reset. Objects are
    /// destroyed only if they exist, so it can be called before any bonus was created.
    /// </summary>
    private void RemoveStoreBonusSale() {
        if (bankItemID == BankItemID.Coins1 ||
            bankItemID == BankItemID.Coins2 ||
            bankItemID == BankItemID.Coins3 ||
            bankItemID == BankItemID.Coins4 ||
            bankItemID == BankItemID.Coins5 ||
            bankItemID == BankItemID.Coins6 ||
            bankItemID == BankItemID.Diamonds1 ||
            bankItemID == BankItemID.Diamonds2 ||
            bankItemID == BankItemID.Diamonds3 ||
            bankItemID == BankItemID.Diamonds4 ||
            bankItemID == BankItemID.Diamonds5 ||
            bankItemID == BankItemID.Diamonds6) {

            if (bonusItemRewardText != null) {
                Destroy(bonusItemRewardText.gameObject);
            }
            if (crossoutLineSprite != null) {
                Destroy(crossoutLineSprite.gameObject);
            }
            
            // reset it back to how it was for regular 
            itemReward.transform.localPosition = REGULAR_REWARD_POS;
            itemReward.SetCharacterSize(REGULAR_REWARD_CHAR_SIZE);
        }
    }

    public void AddBonusAmount() {
    }
    
    /// <summary>
    /// A null icon is ignored and leaves any earlier hotIcon in place; otherwise the icon is
    /// reparented to this item and placed at HOT_ICON_POS.
    /// </summary>
    public void AddHotIcon(GameObject iHotIcon) {
        if (iHotIcon != null) {
            hotIcon = iHotIcon;
            hotIcon.transform.parent = transform;
            hotIcon.transform.localPosition = HOT_ICON_POS;
        }
    }
    
    public void StartPulsateHotIcon() {
        // Stopping by name first keeps repeated calls from running two pulse loops at once.
        StopCoroutine("PulsateHotIconHelper");
        StartCoroutine("PulsateHotIconHelper");
    }
    
    public void StopPulsateHotIcon() {
        StopCoroutine("PulsateHotIconHelper");
    }
    
    /// <summary>
    /// Each burst is three oscillations of 0.25 s up, 0.06 s down and 0.01 s back, 0.32 s each and
    /// 0.96 s in total, followed by a 0.4 s pause. The loop ends once HUD.isMainMenuOpen is false,
    /// and while hotIcon is null it rechecks every frame.
    /// </summary>
    private IEnumerator PulsateHotIconHelper() {
        Vector3 SCALE_UP = new Vector3(1.1f, 1.1f, 1.1f);
        Vector3 SCALE_DOWN = new Vector3(0.93f, 0.93f, 0.93f);
        Vector3 SCALE_ORIGINAL = new Vector3(1.0f, 1.0f, 1.0f);
        float DUR_UP = 0.25f;
        float DUR_DOWN = 0.06f;
        float DUR_ORIGINAL = 0.01f;
        float WAIT_NEXT_OSCIL = 0.4f;
        int OSCIL = 3;

        while (HUD.isMainMenuOpen) {
            if (hotIcon != null) {
                for (int i = 0; i < OSCIL; i++) {
                    GHTool.ScaleTo(hotIcon, SCALE_UP, DUR_UP);
                    yield return new WaitForSeconds(DUR_UP);
                    GHTool.ScaleTo(hotIcon, SCALE_DOWN, DUR_DOWN);
                    yield return new WaitForSeconds(DUR_DOWN);
                    GHTool.ScaleTo(hotIcon, SCALE_ORIGINAL, DUR_ORIGINAL);
                    yield return new WaitForSeconds(DUR_ORIGINAL);
                }
                yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
            }
            else {
                yield return null;
            }
        }
    }
    
    #region GH_EVENTS
    private void BankMenuItemHandler(ref POINTER_INFO ptr) {
        GameObject tappedObject = ptr.targetObj.gameObject;
        
        // Only taps react, and only when some delegate has been added; the click sound plays
        // before the internet check, so it plays even when the purchase is refused.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && bankMenuItemClickedDelegate != null) {
            SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
            
            if (GameModel.instance.HasInternet()) {
                bankMenuItemClickedDelegate(bankItemID);
            }
            else {
                // German adds an English second line to the alert; every other language passes an
                // empty second message.
                if (GameModel.language == Language.German) {
                    HUD.instance.panelModel.CreateAlertPanel(Localization.GetLocalizedString(Localization.Key.INTERNET_NEEDED_TO_SHOP), "Internet is requred for this action.");
                }
                else {
                    HUD.instance.panelModel.CreateAlertPanel(Localization.GetLocalizedString(Localization.Key.INTERNET_NEEDED_TO_SHOP), string.Empty);
                }
            }
        }
    }
    
    private void IAPLoadedHandler() {
        // Replaces the default prices with the formatted prices from IAPModel once its items have
        // loaded.
        UpdatePrice(true);
    }
    
    // called when server confirms a store discount going on
    private void IAPSalesStateChangedHandler(bool iIsIAPSalesOn, bool iIsFirstTimeBonus) {
        // None, FreeCoin and Info have no purchasable amount, so they never show bonus layouts. A
        // running sale or a first-time bonus shows the bonus layout, which removes any previous
        // set first. Otherwise the layout is removed and the regular one restored.
        if (bankItemID != BankItemID.None && bankItemID != BankItemID.FreeCoin && bankItemID != BankItemID.Info) {
            if (iIsIAPSalesOn || iIsFirstTimeBonus) {
                CreateStoreBonusSale();
            }
            else {
                RemoveStoreBonusSale();
            }
        }
    }
    #endregion
}
