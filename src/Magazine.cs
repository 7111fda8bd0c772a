/*
 * Runs an in-game shop whose purchases are stored as per-item counts in PlayerPrefs under
 * "magazine_" plus the item id. Each Item drives one buy button: Init finds its cost, count and
 * status children, and TryBuy either spends gold through AchievementsManager or, for in-app items
 * on Android, shows a rewarded video whose static callback credits the item held in ItemBuy. A
 * settled attempt sends strMsg to goBuyReciver with {item, 1} on success or {item, 0} on failure.
 * The Magazine handlers then play a sound and refresh gold, licence images and weapon ammo. Counts
 * can be snapshotted and later restored for a replay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using ObleRex.Shooter.SinglePlayer.Characters.FirstPerson;
using ObleRex.Shooter.SinglePlayer.Weapons;

public class Magazine : MonoBehaviour
{
    /// <summary>
    /// Start joins these prefixes with a dot onto each in-app item's product id, giving its normal
    /// and pro store ids.
    /// </summary>
    public string bundle = "com.dorvibex.JHUN";
    public string bundlePro = "com.dorvibex.JHUN.pro";

    /// <summary>
    /// Item id matched against Item.item by GetFood, UseFood and LoadAllPurchases to find the food
    /// entry.
    /// </summary>
    public string food = "Food";
    
    public string karabinID = "Karabin";
    
    /// <summary>
    /// The three licence ids are compared with Item.item in UpdateUI, LoadAllPurchases and
    /// HaveLicensed. When several share one string, the refresh loops take the multi-premium
    /// branch, because it is tested first.
    /// </summary>
    public string licenseID = "License";
    public string premium_licenseID = "License";
    public string multi_premium_licenseID = "License";

    /// <summary>
    /// Item ids whose stored counts become the shotgun's and karabin's reserve ammo in every
    /// refresh.
    /// </summary>
    public string ammoShotGun = "ammoShotGun";
    public string ammoKarabin = string.Empty;

    /// <summary>
    /// Names of direct children under each goBtnBuy that Init looks up by exact match.
    /// </summary>
    public string strGONameCost = "txtCost";
    public string strGONameIcoStatus = "icoStatus";
    public string strGONameTxtCount = "txtCount";

    /// <summary>
    /// Re-enabled by ReplayAction after counts are restored.
    /// </summary>
    public FoodTimer foodTimer;
    
    /// <summary>
    /// One shop entry, configured in the inspector. Its owned count lives under the PlayerPrefs key
    /// "magazine_" + item, and its replay backup under "save_magazine_" + item.
    /// </summary>
    [System.Serializable]
    public class Item
    {
        public string item = "itemId";
        /// <summary>
        /// Init shows this only for in-app items on Android and hides it on iOS-like platforms.
        /// </summary>
        public GameObject goAds = null;
		
        /// <summary>
        /// Platform flags Init uses to hide the button. allOperationSystem skips every platform
        /// check.
        /// </summary>
        public bool iOS;
        public bool android;
        public bool allOperationSystem = false;
		
        /// <summary>
        /// Selects the item for SaveDataToReplayAction and ReplayAction.
        /// </summary>
        public bool restoryOnReplay = false;
		
        public string msgUpdate = "OnUpdateUI";

        /// <summary>
        /// ShootSomeGun matches the first item with this weapon index.
        /// </summary>
        public int indexWeapon;

        public GameObject goBtnBuy;

        /// <summary>
        /// In-app items are bought by watching a rewarded video instead of paying gold. With
        /// isInApp_isByGold set, the reward is isInApp_nominal gold, not a count increase.
        /// </summary>
        public bool isInApp = false;
        public bool isInApp_isByGold = false;
        public int isInApp_nominal = 1;
        public string isInApp_type = "Consumable";
        public string isInApp_idProduct;
        public string isInApp_idProProduct;

        /// <summary>
        /// Receives strMsg through SendMessage. RestoryReplay also expects a Magazine component on
        /// it.
        /// </summary>
        public GameObject goBuyReciver;
		
        /// <summary>
        /// Cap on owned count for many-times items. buyCount is what each successful many-times
        /// purchase adds; single items add 1.
        /// </summary>
        public int maxItems = 1;
        public string strMsg;
        public int buyCount = 1;
		
        public bool isUsingBuyLevel = false;
        /// <summary>
        /// Items sharing indexGroupUsingBuyLevel form a group. In each UsingItemsByLevel call, the
        /// owned member with the largest levelСountUsingBuyLevel gains one level, and reaching that
        /// count consumes one unit.
        /// </summary>
        public bool isUsingGroupBuyLevel = false;
        
        public int indexGroupUsingBuyLevel;
        public int levelСountUsingBuyLevel = 10;

        /// <summary>
        /// Persisted under item + " usingLevel", so a ++ reads, writes and saves immediately.
        /// </summary>
        public int UsingLevel {
            get{
                return PlayerPrefs.GetInt(item + " usingLevel", 0);
            }
            set{
                PlayerPrefs.SetInt(item + " usingLevel", value);
                PlayerPrefs.Save();
            }
        }

		/// <summary>
		/// Count label found by Init. It stays null when the button has no such child, which also
		/// makes the item single-purchase.
		/// </summary>
		[HideInInspector]
		public Text txtCostCount = null;
        [HideInInspector]
        public GameObject goIcoStatus;
		/// <summary>
		/// Set by Init from whether the count label exists.
		/// </summary>
		[HideInInspector]
		public bool isManyTimesBuy = false;
        /// <summary>
        /// Parsed by Init from the cost label, only for non-in-app items.
        /// </summary>
        [HideInInspector]
        public int cost;
		
        /// <summary>
        /// Static because the rewarded-video callback is static. It remembers which item asked for
        /// the video, so only one pending ad purchase is tracked, and a later TryBuy replaces it.
        /// </summary>
        private static Item ItemBuy;
		
	    /// <summary>
	    /// Assigned in Start from Magazine.allGold, so the static callback can refresh the gold
	    /// label.
	    /// </summary>
	    public static Text static_llGold;

        /// <summary>
        /// Copies the live count into the replay backup key.
        /// </summary>
        public void SaveStoryToReplay()
        {
            int count_item = PlayerPrefs.GetInt("magazine_" + item, 0);
            PlayerPrefs.SetInt("save_magazine_" + item, count_item);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Writes the backup back over the live count, then refreshes this item's widgets and the
        /// receiver's Magazine so weapons pick up the restored ammo.
        /// </summary>
        public void RestoryReplay()
        {
            int count_item = PlayerPrefs.GetInt("save_magazine_" + item, 0);
            PlayerPrefs.SetInt("magazine_" + item, count_item);
            PlayerPrefs.Save();

            UpdateUI();

            goBuyReciver.GetComponent<Magazine>().OnUpdateUI();
        }

        private void UpdateUI()
        {
            int count = GetBuyCount();
            
            if (txtCostCount)
            {
                txtCostCount.text = count.ToString();
            }

            goIcoStatus.SetActive(count > 0);
        }

        /// <summary>
        /// Searches only direct children, returns the first name match, and returns null when none
        /// matches.
        /// </summary>
        private GameObject FindGameObject(GameObject argGameObject, string strNameObject){
			
			Transform argTransform = argGameObject.transform;
			int countTransform = argTransform.childCount;
			
			for(int i = 0; i < countTransform; i++){
				if(argTransform.GetChild(i).gameObject.name == strNameObject){
					return argTransform.GetChild(i).gameObject;
				}
			}
			return null;
		}

		private Text GetCostText(string stringCost)
		{
			return FindGameObject(goBtnBuy, stringCost).GetComponent<Text>() as Text;
		}
		
		/// <summary>
		/// Returns null when the child is absent, which Init turns into isManyTimesBuy = false.
		/// </summary>
		private Text GetCostCount(string stringCostCount)
		{
			GameObject goTxtCostCount = FindGameObject(goBtnBuy, stringCostCount);

			if(goTxtCostCount)
			{
				Text txtCostCount = goTxtCostCount.GetComponent<Text>() as Text;
				return txtCostCount;
			}
			else
				return null;
		}
		
        private GameObject GetCostStatus(string stringCostStatus)
        {
            return FindGameObject(goBtnBuy, stringCostStatus);
        }
		
		/// <summary>
		/// Reads 0 when the item was never stored.
		/// </summary>
		public int GetBuyCount()
		{
			int BuyCount = PlayerPrefs.GetInt("magazine_" + item, 0);
			
			return BuyCount;
		}
		
        /// <summary>
        /// Rewarded-video callback that credits ItemBuy. Many-times items are granted while under
        /// maxItems, and single items only while unowned. Otherwise the unchanged count is stored
        /// again and failure (0) is reported.
        /// </summary>
        private static void ADHandleReplaySuccess()
        {
            int count = ItemBuy.GetBuyCount();

            if(ItemBuy.isManyTimesBuy)
            {
				// The count == 0 clause lets an unowned item through even when maxItems is 0.
				if(count < ItemBuy.maxItems || count == 0)
				{
                    if(ItemBuy.isInApp_isByGold)
                    {
                        AchievementsManager.AddGold(ItemBuy.isInApp_nominal);

                        static_llGold.text = AchievementsManager.CurrentGold.ToString();
                    }
                    else
                    {
                        ItemBuy.goIcoStatus.SetActive(true);
                        // Example: maxItems 5, count 3, buyCount 2 gives a stored count of 5,
                        // after which further buys fail.
                        count += ItemBuy.buyCount;
                        PlayerPrefs.SetInt("magazine_" + ItemBuy.item, count);
                        PlayerPrefs.Save();
                    }

                    ItemBuy.goBuyReciver.SendMessage(ItemBuy.strMsg, new object[] { ItemBuy, 1 });
				}
				else
				{
					PlayerPrefs.SetInt("magazine_" + ItemBuy.item, count);
					PlayerPrefs.Save();

					ItemBuy.goBuyReciver.SendMessage(ItemBuy.strMsg, new object[] { ItemBuy, 0 });
				}
            }
            else
            {
				// A single-purchase item already owned reports failure without being granted
				// again.
				bool check = count > 0;
				
                if(check)
                {
                    PlayerPrefs.SetInt("magazine_" + ItemBuy.item, count);
                    PlayerPrefs.Save();

                    ItemBuy.goBuyReciver.SendMessage(ItemBuy.strMsg, new object[] { ItemBuy, 0 });
                }
				else if(ItemBuy.isInApp) 
                {
                    if(ItemBuy.isInApp_isByGold)
                    {
                        AchievementsManager.AddGold(ItemBuy.isInApp_nominal);
                        static_llGold.text = AchievementsManager.CurrentGold.ToString();
                    }
                    else
                    {
                        ItemBuy.goIcoStatus.SetActive(true);
                        ++count;
                        PlayerPrefs.SetInt("magazine_" + ItemBuy.item, count);
                        PlayerPrefs.Save();
                    }

                    ItemBuy.goBuyReciver.SendMessage(ItemBuy.strMsg, new object[] { ItemBuy, 1 });
                }
            }
        }

        /// <summary>
        /// In-app items only start a rewarded video on Android with the android flag set. Elsewhere
        /// nothing happens and no message is sent. Gold items pay cost from AchievementsManager and
        /// report success or failure to goBuyReciver.
        /// </summary>
        public void TryBuy(bool isProVersion)
        {
            if (isInApp) {
                if (Is_Android() && android) {
                    AdsManager.Instance.ShowRewardedVideo(ADHandleReplaySuccess);

                    ItemBuy = this;
                }
            }
            else
			{ 
                int count = GetBuyCount();

                if(isManyTimesBuy)
                {
                    // Once count reaches maxItems, the purchase is refused before gold is checked.
                    if(count < maxItems)
                    {
                        if(isInApp)
                        {
                            if (Is_Android() && android) {
                                AdsManager.Instance.ShowRewardedVideo(ADHandleReplaySuccess);

                                ItemBuy = this;
                            }
                        }
                        else
                        {
                            int GoldCount = cost;

                            // Example: cost 50 with 120 gold succeeds, leaving 70 gold and adding
                            // buyCount to the count.
                            if(AchievementsManager.CurrentGold >= GoldCount)
                            {
                                goIcoStatus.SetActive(true);

                                count += buyCount;

                                // Safe to dereference here, because isManyTimesBuy is true only
                                // when the count label was found.
                                txtCostCount.text = count.ToString();
                                
                                AchievementsManager.RemoveGold(GoldCount);

                                PlayerPrefs.SetInt("magazine_" + item, count);
                                PlayerPrefs.Save();

                                // Success needs the receiver active itself. The failure sends
                                // below also require it active in the hierarchy.
                                if(goBuyReciver.activeSelf)
                                {
                                    goBuyReciver.SendMessage(strMsg, new object[] { this, 1 });
                                }
                            }
                            else
                            {
                                PlayerPrefs.SetInt("magazine_" + item, count);
                                PlayerPrefs.Save();

                                if(goBuyReciver.activeSelf && goBuyReciver.activeInHierarchy)
                                {
                                    goBuyReciver.SendMessage(strMsg, new object[] { this, 0 });
                                }
                            }
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("magazine_" + item, count);
                        PlayerPrefs.Save();

                        if(goBuyReciver.activeSelf && goBuyReciver.activeInHierarchy)
                        {
                            goBuyReciver.SendMessage(strMsg, new object[] { this, 0 });
                        }

                        return;
                    }
				}
				else
				{
					// A single-purchase item already owned is refused without charging.
					bool check = count > 0;

					if(check)
					{
                        PlayerPrefs.SetInt("magazine_" + item, count);
                        PlayerPrefs.Save();

                        if(goBuyReciver.activeSelf && goBuyReciver.activeInHierarchy)
                        {
                            goBuyReciver.SendMessage(strMsg, new object[] { this, 0 });
                        }

                        return;
					}

                    if(isInApp)
                    {
                        if (Is_Android() && android) {
                            AdsManager.Instance.ShowRewardedVideo(ADHandleReplaySuccess);

                            ItemBuy = this;
                        }
                    }
                    else if(AchievementsManager.CurrentGold >= cost)
                    {
                        goIcoStatus.SetActive(true);

                        count++;

                        AchievementsManager.RemoveGold(cost);

                        PlayerPrefs.SetInt("magazine_" + item, count);
                        PlayerPrefs.Save();

                        if(goBuyReciver.activeSelf)
                        {
                            goBuyReciver.SendMessage(strMsg, new object[] { this, 1 });
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("magazine_" + item, count);
                        PlayerPrefs.Save();

                        if(goBuyReciver.activeSelf && goBuyReciver.activeInHierarchy)
                        {
                            goBuyReciver.SendMessage(strMsg, new object[] { this, 0 });
                        }
                    }
				}
            }
        }
        
        /// <summary>
        /// Consumes one unit and restarts the level counter. The count is clamped at 0, so using an
        /// unowned item keeps 0. The label and icon are updated before the prefs are saved.
        /// </summary>
        public void UseItem()
        {
            UsingLevel = 0;

            int count = GetBuyCount();
			count -= 1;
			
			if(count < 0)
				count = 0;
			
			PlayerPrefs.SetInt("magazine_" + item, count);

            if(txtCostCount)
            {
                txtCostCount.text = count.ToString();
            }

            goIcoStatus.SetActive(count > 0);
			
			PlayerPrefs.Save();
		}
        
		/// <summary>
		/// Drops the count straight to 0 and resets the level counter.
		/// </summary>
		public void UseAllItems()
        {
            UsingLevel = 0;

            int count = 0;
			
			PlayerPrefs.SetInt("magazine_" + item, count);

            if(txtCostCount)
            {
                txtCostCount.text = count.ToString();
            }

            goIcoStatus.SetActive(count > 0);
			
			PlayerPrefs.Save();
		}
		
        private bool Is_Android()
        {
            return Application.platform == RuntimePlatform.Android;
        }
		
        /// <summary>
        /// Also treats the macOS player targets as iOS, so Init applies the iOS flag and ad hiding
        /// there too.
        /// </summary>
        private bool Is_iOS()
        {
            return (Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.OSXWebPlayer
                || Application.platform == RuntimePlatform.OSXDashboardPlayer
                || Application.platform == RuntimePlatform.OSXDashboardPlayer
                || Application.platform == RuntimePlatform.OSXDashboardPlayer
                || Application.platform == RuntimePlatform.IPhonePlayer);
        }
		
        private void HideItem()
        {
			goBtnBuy.SetActive(false);
        }
		
		/// <summary>
		/// Unless allOperationSystem is set, the button is hidden and setup stops on a platform
		/// whose flag is off. On Android with the pro version, the button is hidden but setup
		/// continues. Then children are resolved, the cost is parsed, and the stored count is
		/// shown.
		/// </summary>
		public void Init(string stringCost, string stringCostCount, string stringIcoStatus, bool isProVersion)
		{
			if(!allOperationSystem)
			{
				if(Is_Android() && !android)
				{
					HideItem();
					// Returning leaves txtCostCount null, so Magazine's refresh loops skip this
					// item's label and icon.
					return;
				}
				else if(Is_iOS() && !iOS)
				{
					HideItem();
					return;
				}
				else if(android && Is_Android())
				{
					if(isProVersion)
					{
						HideItem();
					}

					if(isInApp && goAds)
					{
						goAds.SetActive(true);
					}
				}
				
				else if(Is_iOS())
				{
					if(goAds)
						goAds.SetActive(false);
				}
			}

            goIcoStatus = GetCostStatus(stringIcoStatus);
            txtCostCount = GetCostCount(stringCostCount);

            Text txtCost = GetCostText(stringCost);

            if (!isInApp)
            {
                // The cost label must hold a plain integer, because int.Parse throws on anything
                // else.
                cost = int.Parse(txtCost.text);
            }

            isManyTimesBuy = (txtCostCount != null);

            int count = GetBuyCount();

            if (txtCostCount)
            {
                txtCostCount.text = count.ToString();
            }

            // The icon is only switched on here; an unowned item keeps whatever state it had.
            if(count > 0){
                goIcoStatus.SetActive(true);
			}
        }
    }

    public int lastHaveLicence;
    public int lastAmmoShotGun;
    public int lastAmmoKarabin;
    public int lastFoodCount;

    /// <summary>
    /// Each destruction of the shop object charges one level to every group in UsingItemsByLevel.
    /// </summary>
    void OnDestroy()
    {
        UsingItemsByLevel();
    }

    
    bool Is_iOS() {
        return (Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.OSXWebPlayer
                || Application.platform == RuntimePlatform.OSXDashboardPlayer
                || Application.platform == RuntimePlatform.OSXDashboardPlayer
                || Application.platform == RuntimePlatform.OSXDashboardPlayer
                || Application.platform == RuntimePlatform.IPhonePlayer);
    }

	/// <summary>
	/// Licence images the refresh methods only activate, never deactivate.
	/// </summary>
	public GameObject standartLicensed;
	public GameObject premium;
	public GameObject multiPremium;

	public GameObject noLicenzed;
	
    public Camera mainCamera;
    public bool isProVersion;
	
    public ObleRex.Shooter.SinglePlayer.Characters.FirstPerson.Player player;

    public LayerMask layerMaskUI;
    public LayerMask LayerMaskMainCamera;

    /// <summary>
    /// Objects hidden while the shop is open and shown again when it closes.
    /// </summary>
    public GameObject[] goActive;

    public AudioClip soundBuy;
    public AudioClip soundErr;
    public AudioSource audioSource;

    public Text allGold;

    public Item[] items;
    
    public UnityStandardAssets.ImageEffects.Blur effectBlur;

    /// <summary>
    /// On first run, when no "magazine_License" key exists yet, one licence and 300 gold are
    /// granted. Product ids are prefixed before Init, and Init runs before LoadAllPurchases,
    /// because that method reads each item's cost parsed in Init.
    /// </summary>
    void Start()
    {
        Item.static_llGold = allGold;

        if (!PlayerPrefs.HasKey("magazine_License"))
        {
            PlayerPrefs.SetInt("magazine_License", 1);

            AchievementsManager.AddGold(300);
        }

        foreach(Item item in items)
		{
			if(item.isInApp)
			{
				string idProduct = item.isInApp_idProduct;
				// Example: with idProduct "gold1", the ids become bundle + ".gold1" and bundlePro
				// + ".gold1".
				item.isInApp_idProduct = bundle + "." + idProduct;
				item.isInApp_idProProduct = bundlePro + "." + idProduct;
			}
		}
		
        // Opens the shop at scene start, pausing the player and requesting the background
        // screenshot.
        StateMagazine(true);

		foreach(Item item in items)
		{
			item.Init(strGONameCost, strGONameTxtCount, strGONameIcoStatus, isProVersion);
		}

        LoadAllPurchases();
		
		UpdateUI();
    }

    /// <summary>
    /// Forwards the click to the first item whose goBtnBuy is the clicked object; an unmatched
    /// button does nothing.
    /// </summary>
    public void OnBtnClick_BuyItem(GameObject goBtnBuy)
    {
        for(int i = 0; i < items.Length; i++)
        {
			if(items[i].goBtnBuy == goBtnBuy)
			{
                items[i].TryBuy(isProVersion);
				break;
			}
        }
    }

	/// <summary>
	/// Called from RestoryReplay. It syncs the weapons and labels from stored counts, but unlike
	/// UpdateUI it leaves gold, licence images and the replay snapshot alone.
	/// </summary>
	public void OnUpdateUI()
	{
		foreach(Item item in items)
		{
			if (item.item == karabinID)
			{
				if (item.GetBuyCount() > 0)
				{
					karabin.isBuy = true;
				}
			}
            else if (item.item == ammoKarabin)
            {
                int count = item.GetBuyCount();

                // Loaded ammo is zeroed and the whole stored count becomes the reserve; for
                // example, a count of 30 gives ammo 0 and allAmmo 30.
                karabin.ammo = 0;
                karabin.allAmmo = count;

                player.HideReload(karabin);
            }
            else if (item.item == ammoShotGun)
            {
                int count = item.GetBuyCount();

                shotGun.ammo = 0;
                shotGun.allAmmo = count;

                player.HideReload(shotGun);
            }

            if (item.txtCostCount)
            {
                item.txtCostCount.text = item.GetBuyCount().ToString();
                item.goIcoStatus.SetActive(item.GetBuyCount() > 0);
            }
		}
	}

    public ObleRex.Shooter.SinglePlayer.Weapons.Weapon karabin;
    public ObleRex.Shooter.SinglePlayer.Weapons.Weapon shotGun;

    void UnLockKarabin() {
        karabin.isBuy = true;
    }

    /// <summary>
    /// Receiver handlers named by an item's strMsg. The array must hold the Item first and a boxed
    /// int state second, since both are cast directly.
    /// </summary>
    public void OnClickLicense(object[] objects) {

        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    public void OnClickLicensePremium(object[] objects)
    {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    public void OnClickLicenseMultiPremium(object[] objects)
    {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    public void OnClickFood(object[] objects) {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }
    
    public void OnClickKarabin(object[] objects) {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    public void OnClickAmmoShotGun(object[] objects) {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);
        
        UpdateUI();
    }

    public void OnClickAmmoKarabin(object[] objects)
    {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }
	
    public void OnClickGold1(object[] objects)
    {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);
    
        UpdateUI();
    }

    public void OnClickGold2(object[] objects)
    {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    public void OnClickGold3(object[] objects)
    {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    public void OnClickGold5(object[] objects)
    {
       Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    public void OnClickGold10(object[] objects)
    {
        Item item = (Item)objects[0];
        int state = (int)objects[1];
        StatusSound(state, item);

        UpdateUI();
    }

    void PlayError() {
        this.audioSource.clip = this.soundErr;
        this.audioSource.Play();
    }

    void PlayAccess() {
        this.audioSource.clip = this.soundBuy;
        this.audioSource.Play();
    }

    /// <summary>
    /// State 1 plays the purchase sound and 0 the error sound; any other value stays silent.
    /// </summary>
    void StatusSound(int statusState, Item item) {
        if (statusState == 1)
        {
            PlayAccess();
        }
        else if(statusState == 0) {
            PlayError();
        }
    }

    /// <summary>
    /// Returns the first food item's count, or 0 when no item has the food id.
    /// </summary>
    public int GetFood()
    {
        int count = 0;

        foreach (Item item in items)
        {
            if (item.item == food)
            {
                count = item.GetBuyCount();
                break;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the count read before consuming; for example, a stored 3 returns 3 and leaves 2. The
    /// loop does not break, so every item with the food id is consumed once.
    /// </summary>
    public int UseFood()
    {
        int count = 0;

        foreach (Item item in items)
        {
            if (item.item == food)
            {
                count = item.GetBuyCount();
                item.UseItem();
            }
        }

        return count;
    }

    /// <summary>
    /// Refreshes gold, licence images, weapon state and count labels, then snapshots every replay
    /// item. Each purchase handler therefore also overwrites the replay backup.
    /// </summary>
    void UpdateUI() {
        
		allGold.text = AchievementsManager.CurrentGold.ToString();
		
		bool isLicence = false;
		
		// проверить на то что лициензия куплена если куплена показать соответствующую картинку
		foreach (Item item in items)
        {
			if(item.GetBuyCount() > 0)
			{
				if (item.item == multi_premium_licenseID)
				{
					isLicence = true;
					multiPremium.SetActive(true);
				}
				else if (item.item == premium_licenseID)
				{
					isLicence = true;
					premium.SetActive(true);
				}
				else if (item.item == licenseID)
				{
					isLicence = true;
					standartLicensed.SetActive(true);
				}
			}
        }

		// The no-licence image is only shown here, never hidden.
		if(!isLicence)
		{
			noLicenzed.SetActive(true);
		}

        foreach (Item item in items) {

            if (item.item == karabinID)
            {
                if(item.GetBuyCount() > 0)
                {
                    karabin.isBuy = true;
                }
            }
            else if (item.item == ammoKarabin)
            {
                int count = item.GetBuyCount();

                karabin.ammo = 0;
                karabin.allAmmo = count;

                player.HideReload(karabin);
            }
            else if(item.item == ammoShotGun)
            {
				int count = item.GetBuyCount();
				
				shotGun.ammo = 0;
				shotGun.allAmmo = count;
				
				player.HideReload(shotGun);
            }

            if(item.txtCostCount)
            {
                int count = item.GetBuyCount();

                item.txtCostCount.text = count.ToString();
                item.goIcoStatus.SetActive(count > 0);
            }
        }

        SaveDataToReplayAction();
    }

    public void SaveDataToReplayAction()
    {
        foreach(Item item in items)
        {
            if(item.restoryOnReplay)
            {
                item.SaveStoryToReplay();
            }
        }
    }

    /// <summary>
    /// Restores replay items from their last snapshot and restarts the food timer.
    /// </summary>
    public void ReplayAction()
    {
        foreach (Item item in items)
        {
            if (item.restoryOnReplay)
            {
                item.RestoryReplay();
            }
        }

        foodTimer.enabled = true;
    }

    /// <summary>
    /// True as soon as any of the three licence ids has a positive count.
    /// </summary>
    public bool HaveLicensed()
    {
        foreach (Item item in items)
        {
            if (item.GetBuyCount() > 0)
            {
                if (item.item == licenseID)
                {
                    return true;
                }
                if (item.item == premium_licenseID)
                {
                    return true;
                }
                if (item.item == multi_premium_licenseID)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The first item with a matching weapon index decides: if owned, one unit is consumed and true
    /// returned; if unowned, false. A weapon index with no matching item returns true.
    /// </summary>
    public bool ShootSomeGun(int indexWeapon)
    {
        foreach (Item item in items)
        {
            if (item.indexWeapon == indexWeapon)
            {
                if (item.GetBuyCount() > 0)
                {
                    item.UseItem();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Applied once at start after Init. Food with no stored count is set to 1 and charged its cost
    /// only when gold covers it. Shotgun ammo with none is set to 2 on the same terms. The weapons
    /// and licence images are then synced as in UpdateUI.
    /// </summary>
    void LoadAllPurchases() {

        allGold.text = AchievementsManager.CurrentGold.ToString();

        foreach(Item item in items)
        {
            if (item.item == food)
            {
                int count = item.GetBuyCount();
                if (count <= 0)
                {
                    if (PlayerPrefs.GetInt("magazine_" + item.item, 0) < 1)
                    {
                        PlayerPrefs.SetInt("magazine_" + item.item, 1);

                        int GoldCount = item.cost;

                        if (AchievementsManager.CurrentGold >= GoldCount)
                        {
                            AchievementsManager.RemoveGold(GoldCount);
                        }
                    }
                }
            }
            else if(item.item == karabinID)
            {
                if(item.GetBuyCount() > 0)
                {
                    karabin.isBuy = true;
                }
            }
            else if(item.item == ammoKarabin)
            {
                int count = item.GetBuyCount();
                
                karabin.ammo = 0;
                karabin.allAmmo = count;
                
                player.HideReload(karabin);
            }
            else if(item.item == ammoShotGun)
            {
                int count = item.GetBuyCount();

                if (count <= 0)
                {
                    if (PlayerPrefs.GetInt("magazine_" + item.item, 0) < 2)
                    {
                        PlayerPrefs.SetInt("magazine_" + item.item, 2);

                        int GoldCount = item.cost;

                        if (AchievementsManager.CurrentGold >= GoldCount)
                        {
                            AchievementsManager.RemoveGold(GoldCount);
                        }
                    }

                    PlayerPrefs.Save();
                }

                shotGun.ammo = 0;
				shotGun.allAmmo = count;
                    
                player.HideReload(shotGun);
            }
        }

		bool isLicence = false;
		
		foreach(Item item in items)
		{
			if(item.GetBuyCount() > 0)
			{
				if (item.item == multi_premium_licenseID)
				{
					isLicence = true;
					multiPremium.SetActive(true);
				}
				else if (item.item == premium_licenseID)
				{
					isLicence = true;
					premium.SetActive(true);
				}
				else if (item.item == licenseID)
				{
					isLicence = true;
					standartLicensed.SetActive(true);
				}
			}
		}

		if(!isLicence)
		{
			noLicenzed.SetActive(true);
		}
    }

    /// <summary>
    /// First collects the distinct group indexes, then handles each group separately.
    /// </summary>
    public void UsingItemsByLevel()
    {
        List<Item> selectedItems = new List<Item>();
        List<int> lstIndex = new List<int>();

        foreach (Item selectItem in items)
        {
            if (selectItem.isUsingGroupBuyLevel)
            {
                int index = selectItem.indexGroupUsingBuyLevel;

                if (!lstIndex.Contains(index))
                {
                    lstIndex.Add(index);
                }
            }
        }

        foreach(int index in lstIndex)
        {
            selectedItems.Clear();

            foreach(Item lastSelectedItem in items)
            {
                if(lastSelectedItem.isUsingGroupBuyLevel && lastSelectedItem.indexGroupUsingBuyLevel == index)
                {
                    selectedItems.Add(lastSelectedItem);
                }
            }
            
            int lastMaxLevel = 0;
            Item bestItem = null;

            for(int j = 0; j < selectedItems.Count; j++)
            {
                // A strict comparison starting from 0 means ties keep the earlier array item, and
                // members with levelСountUsingBuyLevel of 0 or less are never chosen.
                if(selectedItems[j].levelСountUsingBuyLevel > lastMaxLevel && selectedItems[j].GetBuyCount() > 0)
                {
                    lastMaxLevel = selectedItems[j].levelСountUsingBuyLevel;
                    bestItem = selectedItems[j];
                }
            }

            if(bestItem != null)
            {
                // Example: with levelСountUsingBuyLevel 10, the tenth call reaches 10, UseItem
                // consumes one unit and resets the level to 0.
                bestItem.UsingLevel++;

                if(bestItem.UsingLevel >= bestItem.levelСountUsingBuyLevel)
                {
                    bestItem.UseItem();
                }
            }
        }
    }
    
    void BuyComplete()
    {
        this.audioSource.clip = this.soundBuy;
        this.audioSource.Play();
    }

    void BuyError()
    {
        this.audioSource.clip = this.soundErr;
        this.audioSource.Play();
    }

    public RawImage imageBackGroundImage;

    public Item itemShowAds;

    public int levlCountHasPlayed;

    public TakeScreensShotBakground takeScreensShotBakground;

    /// <summary>
    /// Snapshots first, so a later replay restores the counts held at closing time.
    /// </summary>
    public void OnClickBtnClose()
    {
        SaveDataToReplayAction();

        StateMagazine(false);
    }

    /// <summary>
    /// Opening pauses the player, hides goActive, enables blur and flags a hi-res screenshot for
    /// the background. Closing reverses these and restores the main camera's mask and enabled
    /// state. Deactivating this object does not stop the rest of the method from running.
    /// </summary>
    void StateMagazine(bool state)
    {
        gameObject.SetActive(state);

        player.PlayerPause(state);

        foreach(GameObject goLocal in goActive)
        {
            goLocal.SetActive(!state);
        }

        effectBlur.enabled = state;

        if (state)
        {
            takeScreensShotBakground.takeHiResShot = true;
        }
        else
        {
            mainCamera.cullingMask = LayerMaskMainCamera.value;
            mainCamera.enabled = true;
        }
        
        imageBackGroundImage.gameObject.SetActive(state);
    }
}
