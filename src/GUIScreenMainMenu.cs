/*
 * Main menu screen managing the head start purchase, the shop button and a reminder popup. Head
 * start visibility and the coin counter are refreshed every frame in Update, while the shop button
 * is enabled or disabled from IAP initialisation state in Start and again whenever the IAP manager
 * raises its initialised event. Each enable counts a session in which an affordable head start was
 * not bought, and the reminder popup appears once the count reaches the analytics threshold. A
 * static flag lets other screens request a head start purchase that runs the next time this screen
 * is entered.
 */
using UnityEngine;

public class GUIScreenMainMenu : GUIScreenBase
{
    [SerializeField]
    private GjSoftCurrencyCounter mSoftCurrencyCounter;
    [SerializeField]
    private GameObject mButtonHeadStartGO;
    [SerializeField]
    private GameObject mGotHeadStartSpriteAnim;
    [SerializeField]
    private UIButton mButtonShop;
    private BoxCollider mButtonShopCollider;

    public static bool hasJustBoughtHeadStart = false;

    void Awake()
    {
        // Subscribes to a static event, which keeps a reference to this screen until OnDestroy
        // removes it.
        GjIAPManager.OnIAPurchaseInitialised += OnIAPurchaseInitialised;
    }

    void OnDestroy()
    {
        GjIAPManager.OnIAPurchaseInitialised -= OnIAPurchaseInitialised;
    }

    public override void OnScreenEnter()
    {
        if (hasJustBoughtHeadStart)
        {
            hasJustBoughtHeadStart = false;
            // The flag is cleared before buying so the purchase runs once per request.
            OnBuyHeadStartClick();
        }
    }

    void OnEnable()
    {
        if (!GjAnalytics.hasEverBoughtHeadStart &&
            !GjGameProgressManager.HasHeadStart() &&
            GjGameProgressManager.CanBuyHeadStart() &&
            GjGameProgressManager.GetHeadStartSection() > 0)
        {
            // Counted only while the player has never bought a head start, has none now, can buy
            // one and has a head start section above zero.
            GjAnalytics.numSessionsNotBoughtHeadStart++;

            Debug.Log("Num session NOT BOUGHT head start = " + GjAnalytics.numSessionsNotBoughtHeadStart);

            if (GjAnalytics.numSessionsNotBoughtHeadStart >= GjAnalytics.SessionsWithoutHeadStartForReminder)
            {
                UIManager.Instance.SetState(GjGuiStateType.reminder_popup);
                // The counter restarts after each reminder, so the popup returns every threshold
                // number of qualifying sessions.
                GjAnalytics.numSessionsNotBoughtHeadStart = 0;
            }
        }
    }

    void Start()
	{
		bool shouldShowHeadStartButton = !GjGameProgressManager.HasHeadStart();
        // The button is also hidden when the head start section is zero, even without a head
        // start.
        mButtonHeadStartGO.SetActive(shouldShowHeadStartButton && GjGameProgressManager.GetHeadStartSection() > 0);
		mGotHeadStartSpriteAnim.SetActive(!shouldShowHeadStartButton);

	    // The collider is cached here and reused by the IAP event handler.
	    mButtonShopCollider = mButtonShop.GetComponent<BoxCollider>();
	    if (!GjIAPManager.Instance.IsInitialised)
	    {
		    mButtonShop.SetState(UIButtonColor.State.Disabled, true);
		    mButtonShopCollider.enabled = false;
	    }
	}

    public void OnDebugButtonClick()
    {
    }

	public void OnTapToRunClick()
	{
		// Destroy main menu
        Destroy(gameObject);

        UIManager.Instance.SetState(GjGuiStateType.ingame);
    }

	public void OnBuyHeadStartClick()
	{
		// Only do if can buy head start
	    if (!GjGameProgressManager.HasHeadStart() && GjGameProgressManager.CanBuyHeadStart())
	    {
            // Coins are read before the deduction so analytics receives the balance the player
            // had. Example: 1200 coins and a cost of 500 leave 700, with 1200 and 500 reported.
            int startingCurrency = GjGameProgressManager.saveGame.coins;
            int cost             = GjGameProgressManager.GetHeadStartCost();

	        GjGameProgressManager.saveGame.coins -= cost;
	        // The run coin total and the counter are set to match the new saved balance.
	        GjPlayer.levelCoins                   = GjGameProgressManager.saveGame.coins;
	        mSoftCurrencyCounter.SetValue(GjGameProgressManager.saveGame.coins);

	        // The head start flag is persisted here, separately from the coin change.
	        GjGameProgressManager.SetAndSaveHeadStart(true);
	        mButtonHeadStartGO.SetActive(false);
	        mGotHeadStartSpriteAnim.SetActive(true);
            GjAnalytics.OnHeadStartPurchase(startingCurrency, cost, GjPlayer.highScore);
            GjAnalytics.hasEverBoughtHeadStart = true;
	    }
	}

	void Update()
    {
		// Recomputed every frame, so the visibility set in Start or after a purchase is kept in
		// step with saved progress.
		bool shouldShowHeadStartButton = !GjGameProgressManager.HasHeadStart();
		mButtonHeadStartGO.SetActive(shouldShowHeadStartButton && GjGameProgressManager.GetHeadStartSection() > 0);
		mGotHeadStartSpriteAnim.SetActive(!shouldShowHeadStartButton);

        mSoftCurrencyCounter.SetValue(GjGameProgressManager.saveGame.coins);

        // Pressing L opens the reminder popup directly.
        if (Input.GetKeyDown(KeyCode.L))
        {
            UIManager.Instance.SetState(GjGuiStateType.reminder_popup);
        }

    }

    public void OnCreditsClick()
    {
        UIManager.Instance.SetState(GjGuiStateType.credits_popup);
    }

    public void OnShopButtonClicked()
    {
	    // Clicks are ignored until the IAP manager is initialised.
	    if (!GjIAPManager.Instance.IsInitialised)
	    {
		    return;
	    }
	    
		UIManager.Instance.SetState(GjGuiStateType.shop_popup);
    }

    #region IAP
    private void OnIAPurchaseInitialised()
    {
	    // Sets the button and its collider from the current initialised state each time the event
	    // fires.
	    if (!GjIAPManager.Instance.IsInitialised)
	    {
		    mButtonShop.SetState(UIButtonColor.State.Disabled, true);
		    mButtonShopCollider.enabled = false;
	    }
	    else
	    {
		    mButtonShop.SetState(UIButtonColor.State.Normal, true);
		    mButtonShopCollider.enabled = true;
	    }
    }
    #endregion
}
