/*
 * Drives the main menu. It scales itself, sets up the leaderboard, rate and remove-ads buttons,
 * and asks the ad system for a one-time sign-in. Taps hit-test through the GUI camera to open
 * scenes or ad-system actions. Escape asks the ad system to run its exit flow, and the app quits
 * when onAdExitClosed fires; the component stays an ad listener from Start until OnDestroy.
 */
using UnityEngine;

public class GuiMainMenu : MonoBehaviour,IBXListener
{
		
		
		[SerializeField]
		GameObject
				GuiInGameOptionsType;
		GameObject _guiInGameOptions;
		[SerializeField]
		GameObject _btn_removeads;
		[SerializeField]
		GameObject _btn_rate;
		
		private void Start ()
		{
				transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor (), Configuration.Instance.getScaleYFactor (), 1f);
		
				// Without a LeaderBoard object the button is removed, so the btn_leaderboard case
				// won't look up a missing object.
				if (GameObject.Find ("LeaderBoard") == null) {
						Destroy (GameObject.Find ("btn_leaderboard"));
				}
								
				
				var removeads = Market.Store.Instance.FindTicket ("removeads");
				_btn_removeads.SetActive (!removeads.IsBought ());
				
				// The ad system decides whether rating is offered.
				_btn_rate.SetActive (BxAds.GetInstance ().ShowRate()); 

				BxAds.GetInstance ().ShowGooglePlus ();
		
				// The sign-in is tried only the first time; the flag is stored before the call.
				if (Configuration.Instance.getLoginLeaderboardShowed () == false) {
						Configuration.Instance.setLoginLeaderboardShowed ();
						BxAds.GetInstance ().GPGLogin ();
				}

				BxAds.GetInstance ().AddListener (this);
		}

		
		private void Update ()
		{
				leerTouch ();
		}


		void setCoins ()
		{
				
				Market.Store.Instance.Give (Market.Store.Instance.FindCoin (), 500000);
				Market.Store.Instance.Save ();
		}
		
		private void buySuccess (Market.ITransaction transaction)
		{
				Debug.Log ("remove ads success");
				_btn_removeads.SetActive (false);
		}


		
		private	void OnPointerDown (Vector3 position)
		{

				foreach (Camera c in Camera.allCameras) {
						if (c.name == "GUI Camera") {
								Ray ray = c.ScreenPointToRay (position);
				
								RaycastHit hitInfo = new RaycastHit ();
								// No layer mask is passed here, so the ray tests the default
								// raycast layers rather than a chosen Layer.
								bool hit = Physics.Raycast (ray, out hitInfo, 10f);
				
								if (hit) {
										GameObject GO = hitInfo.transform.gameObject;
										switch (GO.name) {
					
										case "btn_play":
												Application.LoadLevel ("SceneCarSelection");
												break;
					
										case "btn_options":
												Application.LoadLevel ("SceneOptions");
												break;
												
										case "btn_leaderboard":
												GameObject.Find ("LeaderBoard").GetComponent<LeaderBoard> ().showLeaderBoard ();
												break;
		                                        
										case "btn_rate":
												// A configured market_url is used when present; the
												// built-in address is only the fallback.
												BxAds.GetInstance ().OnRate (BxAds.GetInstance ().GetStringProperty ("market_url", "https://play.google.com/store/apps/details?id=com.solvedex.racethetrafficmoto"));
												break;
	                            
										case "btn_share":
												BxAds.GetInstance ().OnShare ("Hey! I'm playing Race the Traffic Moto. Get your moto and let's race!");
												break;
												
										case "btn_removeads":
												Market.Store.Instance.buyRemoveAds (buySuccess);
												break;
												
										default:
												break;
										}
								}
						}
				}
		}
		
		private void leerTouch ()
		{
				if (Input.GetKeyDown (KeyCode.Escape)) {
						// When the ad system exists, quitting waits for its exit flow to call
						// onAdExitClosed.
						if (BxAds.GetInstance () != null) {
								BxAds.GetInstance ().OnExitGame ();
						} else {
								Application.Quit ();
						}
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

		void OnExitApplication ()
		{
				Application.Quit ();
		}
		
		void OnDestroy ()
		{	BxAds.GetInstance ().HideGooglePlus ();
				BxAds.GetInstance ().RemoveListener (this);
		}


		public void onAdLoadClosed ()
		{
		}
		
		public void onAdWinClosed ()
		{
		}
		
		public void onAdLoseClosed ()
		{
		}
		
		public void onAdExitClosed ()
		{
				OnExitApplication ();
		}
		
}
