/*
 * Runs the full-game purchase panel. On each enable it finds the SyranexTrial2 object, creates and
 * starts the in-app purchase managers if needed, and polls every half second until a product price
 * can be written onto the buy button. CheckBuyStatus rebuilds the visible buttons and texts from
 * the stored account status and SyranexTrial2's paid and member checks, and it is called again
 * after restores, failed purchases and finished server checks. Buy and Restore put the panel into
 * a loading state and pass purchase JSON to SyranexTrial2 coroutines. When the account ends up
 * paid, scene objects are destroyed and scene index 1 is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuyPanelScript : MonoBehaviour {

	/// <summary>
	/// Set once the first Init has started price polling; later Init calls skip that block, while
	/// OnEnable restarts polling on every enable.
	/// </summary>
	bool initialized = false;

	SyranexTrial2 ft;

	public GameObject registerPanel;

	public GameObject buyButton;
	public GameObject restoreButton;
	public GameObject alreadyBoughtText;
	public GameObject loadingImage;
	public GameObject prebuyText;

	/// <summary>
	/// Becomes true once a price has been written to the buy button, after which UpdatePrice
	/// cancels its own repeating call. Reset to false whenever polling is restarted.
	/// </summary>
	bool pricesLoaded = false;

	/// <summary>
	/// Recomputes the panel from current state and always hides the loading image, so this is also
	/// how Restore and failed purchases leave the loading state. Paid users, or members when the
	/// premium function is BlockBuy, get the already-bought text and back button, and price polling
	/// stops; everyone else gets the buy and restore buttons with a prompt chosen by trial state.
	/// </summary>
	void CheckBuyStatus()
	{
		loadingImage.SetActive (false);
		if (PlayerPrefs.GetString ("FibT_acc", string.Empty) != "OK") {
			registerPanel.SetActive(true);
		} else {
			registerPanel.SetActive(false);
		}
		if (ft.CheckIsPaid () || (ft.CheckIsMember() && ft.premiumFunction==SyranexTrial2.PremiumFunction.BlockBuy)) {
			buyButton.SetActive(false);
			restoreButton.SetActive(false);
			prebuyText.SetActive(false);
			alreadyBoughtText.SetActive(true);
			ft.backButton.SetActive(true);
			CancelInvoke("UpdatePrice");
		} else {
			buyButton.SetActive(true);
			restoreButton.SetActive(true);
			alreadyBoughtText.SetActive(false);
			prebuyText.SetActive(true);
			// After the trial ends the prompt depends on the freemium type; for any other type the
			// text keeps whatever it last showed.
			if (ft.IsTrialEnd()) {
					if (ft.freemiumType == SyranexTrial2.FreemiumType.TimePeriod) {
						prebuyText.GetComponent<UnityEngine.UI.Text> ().text = Localization.Instance.GetString ("SyranexTrial", "Please, purchase to unlock the unlimited version.");
					} else if (ft.freemiumType == SyranexTrial2.FreemiumType.TrialLevelPart) {
						prebuyText.GetComponent<UnityEngine.UI.Text> ().text = Localization.Instance.GetString ("SyranexTrial", "Please, buy full version to continue.");
					}
			} else {
				prebuyText.GetComponent<UnityEngine.UI.Text>().text = Localization.Instance.GetString ("SyranexTrial", "You can unlock the unlimited version of the game right now.");
			}
			
		}
	}

	void OnEnable()
	{
		Init ();
		this.loadingImage.SetActive (false);
		// Cancelling first stops the repeat started in Init and this one from running as two
		// timers; polling starts after 0.5 s and repeats every 0.5 s.
		CancelInvoke ("UpdatePrice");
		pricesLoaded = false;
		InvokeRepeating ("UpdatePrice", 0.5f, 0.5f);
		this.CheckBuyStatus ();
	}

	void OnBillingConnectFinishedAction (UM_BillingConnectionResult obj)
	{

	}

	void OnPurchasesRestoreFinishedAction (UM_BaseResult obj)
	{
		this.CheckBuyStatus ();
	}

	void GetPurchases()
	{
		foreach(GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.Instance.Inventory.Purchases) {
			Debug.Log(purchase.originalJson);
		}
	}

	void Init()
	{
		// Runs on every enable. Each purchase manager is created on a new GameObject only when
		// none exists, and the callbacks are subscribed and billing started only while the unified
		// manager reports it is not initialized.
		this.ft = (SyranexTrial2)FindObjectOfType(typeof(SyranexTrial2));

		if(UM_InAppPurchaseManager.Instance == null) {
			UM_InAppPurchaseManager instance = new GameObject().AddComponent<UM_InAppPurchaseManager>();
			instance.gameObject.name = "UM_InAppPurchaseManager";
		}
		if(AndroidInAppPurchaseManager.Instance == null) {
			AndroidInAppPurchaseManager instance = new GameObject().AddComponent<AndroidInAppPurchaseManager>();
			instance.gameObject.name = "AndroidInAppPurchaseManager";
		}
		if(!UM_InAppPurchaseManager.Instance.IsInited) {
			//init action
			UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
			UM_InAppPurchaseManager.OnPurchasesRestoreFinishedAction += OnPurchasesRestoreFinishedAction;
			UM_InAppPurchaseManager.Instance.Init();
		}


		this.GetPurchases();

		if (this.initialized == false) {
			CancelInvoke ("UpdatePrice");
			pricesLoaded = false;
			InvokeRepeating ("UpdatePrice", 0.5f, 0.5f);
			this.initialized = true;
		}
	}


	/// <summary>
	/// Called every 0.5 s until a price is shown. It picks full_game_sale for members under
	/// HalfPrice and full_game otherwise, the same choice Buy makes. A price string of two or fewer
	/// characters, or no Text under the button, counts as not ready, so polling continues on the
	/// next tick.
	/// </summary>
	void UpdatePrice()
	{
		if (this.pricesLoaded) {
			CancelInvoke("UpdatePrice");
			return;
		}
		List<UM_InAppProduct> prods = UM_InAppPurchaseManager.Instance.InAppProducts;
		if (ft.premiumFunction == SyranexTrial2.PremiumFunction.HalfPrice && ft.CheckIsMember ()) {
			for(int i=0;i<prods.Count;i++) {
				if(prods[i].id=="full_game_sale" && prods[i].LocalizedPrice.Length>2 && buyButton.GetComponentInChildren<UnityEngine.UI.Text>()!=null) {
					buyButton.GetComponentInChildren<UnityEngine.UI.Text>().text = prods[i].LocalizedPrice;
					pricesLoaded =true;
					CancelInvoke("UpdatePrice");
					return;
				}
			}
		} else {
			for(int i=0;i<prods.Count;i++) {
				if(prods[i].id=="full_game" && prods[i].LocalizedPrice.Length>2 && buyButton.GetComponentInChildren<UnityEngine.UI.Text>()!=null) {
					buyButton.GetComponentInChildren<UnityEngine.UI.Text>().text = prods[i].LocalizedPrice;
					pricesLoaded =true;
					CancelInvoke("UpdatePrice");
					return;
				}
			}
		}
	}

	/// <summary>
	/// Unsubscribes itself first, so the handler runs once for each subscription made in Buy.
	/// Success with non-empty purchase JSON goes to server processing; a failure restores the buy
	/// buttons through CheckBuyStatus.
	/// </summary>
	void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) {
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
		if(result.isSuccess) {
			Debug.Log ("Purchase OK" + ": " + result.Google_PurchaseInfo.originalJson);
			if(result.Google_PurchaseInfo.originalJson!=null && result.Google_PurchaseInfo.originalJson !="") {
				Debug.Log ("AndroidProcessBuying");
				StartCoroutine(AndroidProcessBuying(result.Google_PurchaseInfo.originalJson));
			}
		} else {
			Debug.Log ("Purchase failed");
			CheckBuyStatus();
		}
		
	}

	/// <summary>
	/// Deletes the locally stored non-consumable record of every product the manager lists, whether
	/// or not the server step reported the account as paid.
	/// </summary>
	void ClearTransactions() {
		foreach(UM_InAppProduct prod in UM_InAppPurchaseManager.Instance.InAppProducts) {
			UM_InAppPurchaseManager.Instance.DeleteNonConsumablePurchaseRecord(prod);
		}
	}

	/// <summary>
	/// Waits for SyranexTrial2 to send the purchase JSON, then refreshes the panel. If the account
	/// is now paid, scene objects are destroyed and scene index 1 is loaded; transaction records
	/// are cleared either way.
	/// </summary>
	IEnumerator AndroidProcessBuying(string purchaseStr) {
		yield return StartCoroutine(ft.SendAndroidInApp(purchaseStr));
		CheckBuyStatus ();
		if (ft.CheckIsPaid())  {
			SyranexTrial2.DestroySceneObjects();
			ExampleProject.FlowController.DestroyScene();
			Application.LoadLevel (1);
		}
		ClearTransactions ();
	}

	IEnumerator IOSProcessBuying(string purchaseStr) {
		yield return StartCoroutine(ft.SendIOSInApp(purchaseStr));
		// Polls account activation up to 8 times, 4 s apart, and stops early once paid, so it
		// waits at most about 32 s plus the request times.
		for (int i=0;i<8;i++) {
			yield return new WaitForSeconds(4f);
			yield return StartCoroutine(ft.CheckAccountActivation());
			if (ft.CheckIsPaid()) break;
		}
		if (ft.CheckIsPaid())  {
			SyranexTrial2.DestroySceneObjects();
			ExampleProject.FlowController.DestroyScene();
			Application.LoadLevel (1);
		}
		CheckBuyStatus ();
		ClearTransactions ();
	}

	/// <summary>
	/// Switches to the loading state, then subscribes the finish callback and starts the purchase
	/// for the same product UpdatePrice would show. If no product with that id and a price longer
	/// than two characters is listed, no purchase starts.
	/// </summary>
	public void Buy()
	{
		this.buyButton.SetActive (false);
		this.restoreButton.SetActive (false);
		this.prebuyText.SetActive (false);
		this.loadingImage.SetActive (true);
		List<UM_InAppProduct> prods = UM_InAppPurchaseManager.Instance.InAppProducts;
		if (ft.premiumFunction == SyranexTrial2.PremiumFunction.HalfPrice && ft.CheckIsMember ()) {
			for(int i=0;i<prods.Count;i++) {
				if(prods[i].id=="full_game_sale" && prods[i].LocalizedPrice.Length>2) {
					UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+= OnPurchaseFlowFinishedAction;
					UM_InAppPurchaseManager.Instance.Purchase("full_game_sale");
					return;
				}
			}
		} else {
			for(int i=0;i<prods.Count;i++) {
				if(prods[i].id=="full_game" && prods[i].LocalizedPrice.Length>2) {
					UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction+= OnPurchaseFlowFinishedAction;
					UM_InAppPurchaseManager.Instance.Purchase("full_game");
					return;
				}
			}

		}
	}

	public void Restore()
	{
		this.buyButton.SetActive (false);
		this.restoreButton.SetActive (false);
		this.prebuyText.SetActive (false);
		this.loadingImage.SetActive (true);
		bool restoring = false;
		// Each Android inventory purchase with non-empty JSON starts its own AndroidProcessBuying
		// coroutine, so several purchases are processed side by side.
		foreach(GooglePurchaseTemplate purchase in AndroidInAppPurchaseManager.Instance.Inventory.Purchases) {
			Debug.Log("Current purchase json: " + purchase.originalJson);
			if(purchase.originalJson!=null && purchase.originalJson!="") {
				Debug.Log("Starting Coroutine: AndroidProcessBuying");
				restoring = true;
				StartCoroutine(AndroidProcessBuying(purchase.originalJson));
			}
		}
		// With nothing to restore the buttons come back instead of loading for ever.
		if (!restoring) CheckBuyStatus ();
	}

	// Use this for initialization
	void Start () {
		
	}

	
}
