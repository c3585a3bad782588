/*
 * Runs the store screen. It shows the coin balance and hides purchase buttons whose tickets are
 * already bought, and each tap starts a store purchase with a callback that updates the screen on
 * success. A restore-purchases listener is subscribed in Start and the same delegate is removed in
 * OnDestroy. Back and Escape return to car selection.
 */
using UnityEngine;

public class GuiStore : MonoBehaviour
{
		
		[SerializeField]
		LayerMask
				Layer;
		[SerializeField]
		GameObject _btn_removeads;
		[SerializeField]
		GameObject _btn_unlockall;
		[SerializeField]
		GameObject _btn_fullVersion;
		[SerializeField]
		GameObject _btn_restoreTransactions;
		[SerializeField]
		TextMesh _labelMoney;
		/// <summary>
		/// Holds the lambda given to restoreTransactionSucceded, so OnDestroy can remove that exact
		/// delegate; an anonymous method can't be unsubscribed without a reference to it.
		/// </summary>
		System.Action _restoreListener;
	
	private void Start ()
	{
		transform.localScale= new Vector3(Configuration.Instance.getScaleXFactor(),Configuration.Instance.getScaleYFactor(),1f);
		var removeads = Market.Store.Instance.FindTicket ("removeads");
		_btn_removeads.SetActive (!removeads.IsBought ());
		
		var unlockall = Market.Store.Instance.FindTicket ("unlockall");
		_btn_unlockall.SetActive (!unlockall.IsBought ());
		
		// Full version shows only when neither ticket is bought; buying either one hides it.
		_btn_fullVersion.SetActive (!removeads.IsBought () && !unlockall.IsBought ());
		
			
		// The n0 format groups thousands with no decimals; for example 125000 shows as 125,000 in
		// an English culture.
		_labelMoney.text = Market.Store.Instance.FindCoin ().Stock.ToString ("n0"); 
		
		_btn_restoreTransactions.SetActive(false);
		
		listenRestoreTransactionsSuccess();
	}
	
	private void Update ()
	{
		leerTouch ();
	}
	
	private void buyUnlockAllSuccess (Market.ITransaction transaction)
	{
		Debug.Log ("UnlockAll success");
		_btn_removeads.SetActive (false);
		_btn_unlockall.SetActive (false);
		_btn_fullVersion.SetActive (false);
	}
		
	private void buyRemoveAdsSuccess (Market.ITransaction transaction)
	{
		Debug.Log ("remove ads success");
		_btn_removeads.SetActive (false);
		_btn_fullVersion.SetActive (false);
	}
	
		private void buyCoinsSuccess (Market.ITransaction transaction)
		{
				Debug.Log ("buy coins success");
				_labelMoney.text = Market.Store.Instance.FindCoin ().Stock.ToString ("n0");
		// Unhooks itself from this transaction's Success event, so later raises of it don't run
		// this update again.
		transaction.Success-=buyCoinsSuccess;
				_btn_removeads.SetActive (false);
				
		}
		
		private void listenRestoreTransactionsSuccess ()
		{
				Debug.Log ("restoreTransactionsSuccess");
				Market.Store.Instance.restoreTransactionSucceded += _restoreListener = () => {
						// After a restore, each button's visibility is recomputed from its ticket
						// state.
						_btn_removeads.SetActive (!Market.Store.Instance.FindTicket ("removeads").IsBought ());
						_btn_unlockall.SetActive (!Market.Store.Instance.FindTicket ("unlockall").IsBought ());
				};
		}

		private void OnDestroy ()
		{
				Market.Store.Instance.restoreTransactionSucceded -= _restoreListener;
		}
	
	private	void OnPointerDown (Vector3 position)
	{
		
		foreach (Camera c in Camera.allCameras) {
			if (c.name == "GUI Camera") {
				Ray ray = c.ScreenPointToRay (position);
				
				RaycastHit hitInfo = new RaycastHit ();
				bool hit = Physics.Raycast (ray, out hitInfo, 10f, Layer);
				
				if (hit) {
					GameObject GO = hitInfo.transform.gameObject;
					switch (GO.name) {
					
					case "btn_buy1":
						// Each pack passes its own product id and amount to the store; the balance
						// label changes only in buyCoinsSuccess.
						Market.Store.Instance.BuyCoins ("coins1", 50000f, buyCoinsSuccess);
						break;

					case "btn_buy2":
						Market.Store.Instance.BuyCoins ("coins2", 125000f, buyCoinsSuccess);
						break;
					case "btn_buy3":
						Market.Store.Instance.BuyCoins ("coins3", 275000f, buyCoinsSuccess);
						break;
					case "btn_buy4":
						Market.Store.Instance.BuyCoins ("coins4", 450000f, buyCoinsSuccess);
						break;

					case "btn_remove_ads":
						Market.Store.Instance.buyRemoveAds (buyRemoveAdsSuccess);
						break;
						
					case "btn_unlock_all":
						Market.Store.Instance.BuyUnlockAll (buyUnlockAllSuccess);
						break;
					
					case "btn_fullVersion":
						Application.OpenURL ("https://play.google.com/store/apps/details?id=com.solvedex.racethetrafficmotofull");			
						break;
						
					case "btn_restoreTransactions":
						// Results come back through the restoreTransactionSucceded listener set in
						// Start.
						Market.Store.Instance.restoreTransactions ();		
						break;
					
					case "btn_back":
						Application.LoadLevel ("SceneCarSelection");
						break;						
					}
					
				}
			}
		}
		
	}
		
		private void leerTouch ()
		{
				
				if (Input.GetKeyDown (KeyCode.Escape)) {
						Application.LoadLevel ("SceneCarSelection");
				}
		
				if (Input.touches != null) {
						foreach (Touch t in Input.touches) {
								Vector3 positionTouch = Vector3.zero;
								positionTouch.x = t.position.x;
								positionTouch.y = t.position.y;
								if (t.phase == TouchPhase.Ended) {
					
										OnPointerDown (positionTouch);
					
								}
						}
				}
		}
}
