using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level-select screen. Level 0 is always owned; each later level can be bought only once every
/// level before it is owned.
/// </summary>
public class ManagerLocation : MonoBehaviour {
	
	
	/// <summary>
	/// Звуки, вызываемые в меню, при выборе и покупке уровня.
	/// </summary>
	public AudioClip soundBuy;
	public AudioClip soundErr;
	public AudioClip soundSelect;
	/// <summary>
	/// Источник звука для воспроизведения звуков.
	/// </summary>
	public AudioSource audioSource;

	/// <summary>
	/// UI для вывода монет.
	/// </summary>
	public Text txtGold;

	/// <summary>
	/// Сохранение выбранного уровня.
	/// </summary>
	public static int currentIndexLocation;
	/// <summary>
	/// Данные для отображения интерфейса выбора уровня, и запуска самого уровня.
	/// </summary>
	public DataUILocation[] arraDataUILocation;
	/// <summary>
	/// Количество уровневй.
	/// </summary>
	public static int maxLevels = 9;
	// Use this for initialization
	void Start () {
		//Сделать первый уровень открытым, на первый запуск игры.
		PlayerPrefs.SetInt("LocationIsBuy" + 0.ToString(),1); 
		PlayerPrefs.Save();

		//Обновить интерфейса для выбора уровницы.
		foreach(DataUILocation t in arraDataUILocation)
			t.UpdateUI();

		// Shows the coin balance at load; it is refreshed again after each click.
		txtGold.text = AchievementsManager.CurrentGold.ToString();
	}
	/// <summary>
	/// objects[1] is the outcome sent by DataUILocation: 0 means refused, 1 means bought. The UI is
	/// only redrawn on a purchase, because that moves the first unbought level and can unlock the
	/// next one.
	/// </summary>
	public void OnBuyLocation(object[] objects){
		int statusState = (int)objects[1];
		StatusSound(statusState);
		if(statusState == 1)
			foreach(DataUILocation t in arraDataUILocation)
				t.UpdateUI();
	}
	/// <summary>
	/// Every click sends this before the buy or enter message, so the select sound plays first and
	/// the outcome sound then replaces it on the same source.
	/// </summary>
	public void OnSomeSelected(object[] objects){
		StatusSound(2);
	}
	public void OnClickLocation(GameObject argButton){
		// Matches the clicked button to its entry by a shared parent transform. Only the first
		// match is used, so two entries under one parent would hide the second.
		foreach(DataUILocation t in arraDataUILocation){
			if(t.goSelect.transform.parent == argButton.transform.parent){
				t.OnClickLocation();
				break;
            }
        }
		// Refreshed after every click, because a purchase inside OnClickLocation may have spent
		// coins.
		txtGold.text = AchievementsManager.CurrentGold.ToString();
	}
	
	private void PlayError(){
		audioSource.clip = soundErr;
		audioSource.Play();
	}
	private void PlayAccess(){
		audioSource.clip = soundBuy;
		audioSource.Play();
    }
	private void PlaySelect(){
		audioSource.clip = soundSelect;
		audioSource.Play();
	}
	/// <summary>
	/// Any code other than 0, 1 or 2 plays nothing.
	/// </summary>
	private void StatusSound(int statusState){
		if(statusState == 0)
			PlayError();
		else
		if(statusState == 1)
			PlayAccess();
		else
		if(statusState == 2)
			PlaySelect();
	}
    [System.Serializable]
    public class DataUILocation{
        /// <summary>
        /// Выделение текущего уровня.
        /// </summary>
        public GameObject goSelect; 
        /// <summary>
        /// Продажа монетки на текущем уровне.
        /// </summary>
        public GameObject goCoin;
        /// <summary>
        /// Уровень со скидкой, нету не монетки не корзинки.
        /// </summary>
        public GameObject goBascet;
        public GameObject goLock;
        /// <summary>
        /// Индекс текущего уровня.
        /// </summary>
        public int indexLocation;
        public string strMsgOnBuyLocation = "OnBuyLocation";
        public string strMsgOnSelected = "OnSomeSelected";
        /// <summary>
        /// Принимающий объект для покупки уровня.
        /// </summary>
        public GameObject goBuyReciver;
        /// <summary>
        /// Цена уровня.
        /// </summary>
        public int costLocation;

		/// <summary>
		/// Returns the index of the lowest level not yet bought, or maxLevels if all are bought.
		/// With levels 0 and 1 bought and 2 not, it returns 2. The initial 1 is always overwritten,
		/// because the loop either breaks or leaves isNotBuyLevel true.
		/// </summary>
		public static int FirstNoBuyLocation(){
            int result = 1;
            bool isNotBuyLevel = false;
            for(int i = 0; i < maxLevels; i++){
				// Despite its name, isNotBuyLevel is true when level i is bought.
				isNotBuyLevel = PlayerPrefs.GetInt("LocationIsBuy" + i.ToString(), 0) == 1;
                if(isNotBuyLevel == false){
                    result = i;
                    break;
                }

            }
            if(isNotBuyLevel){
                result = maxLevels;
            }
            return result;
        }
        private bool Lock
        {
            get{
                // Locked means beyond the first unbought level. With first unbought = 2, index 2
                // is buyable and index 3 and above are locked. This reads PlayerPrefs for every
                // level on each access.
                return indexLocation >= (FirstNoBuyLocation() + 1);
            }   
        }
        
		
		private bool IsBuy
        {
            get{
				bool v;
				v = PlayerPrefs.GetInt("LocationIsBuy" + indexLocation.ToString(), 0) == 1;
                return v;
            }   
        }
    
        /// <summary>
        /// Обновление интерфейса выбора уровня.
        /// </summary>
        public void UpdateUI(){
            // Locked but bought cannot happen while purchases stay sequential; if it does, this
            // only logs and leaves the icons as they were.
            if(Lock && IsBuy){
                Debug.Log("error Lock AND IsBuy");
            }else
            if(Lock && !IsBuy){
                goCoin.SetActive(false);
                goBascet.SetActive(false);
                goLock.SetActive(true);
            }else
            if(!Lock && IsBuy){
                goCoin.SetActive(false);
                goBascet.SetActive(false);
                goLock.SetActive(false);
            }else
            if(!Lock && !IsBuy){
                // Buyable: shows the coin and basket.
                goCoin.SetActive(true);
                goBascet.SetActive(true);
                goLock.SetActive(false);
            }
        }
        public void OnClickLocation(){
            // Status 1 here is not used by OnSomeSelected, which always plays the select sound.
            goBuyReciver.SendMessage(strMsgOnSelected,new object[]{this, 1});
            if(Lock)
                goBuyReciver.SendMessage(strMsgOnBuyLocation,new object[]{this, 0});
            else
            if(!Lock && !IsBuy){
                // Costs exactly equal to the balance are allowed.
                if(AchievementsManager.CurrentGold < costLocation)
                    goBuyReciver.SendMessage(strMsgOnBuyLocation,new object[]{this, 0});
                else{
	                
	                // The ownership flag is written before the coins are removed. The save that
	                // follows makes both changes durable together for the prefs file.
	                PlayerPrefs.SetInt("LocationIsBuy" + indexLocation.ToString(),1);
	                AchievementsManager.RemoveGold(costLocation);
	                PlayerPrefs.Save();
	                    
	                goCoin.SetActive(false);
	                goBascet.SetActive(false);
	                goLock.SetActive(false);
	                goBuyReciver.SendMessage(strMsgOnBuyLocation,new object[]{this, 1});
                }
            }else
            if(!Lock && IsBuy){
                // Stored statically so the next scene can read which level was picked.
                ManagerLocation.currentIndexLocation = indexLocation;
                MainMenu.Instance.LoadLevel(1);
            }
        }
    }
}
