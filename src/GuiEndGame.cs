/*
 * Drives the end-of-game panel. On start it saves the player's game info and reports a win or loss
 * to the ad system, then keeps the button group hidden until that ad closes. After that, taps are
 * hit-tested through the GUI camera to restart, return to car selection or buy ad removal. The
 * component registers as an ad listener in Start and unregisters in OnDestroy.
 */
using UnityEngine;

public class GuiEndGame : MonoBehaviour, IBXListener
{
		
		[SerializeField]
		LayerMask
				Layer;
		[SerializeField]
		GameObject _btn_removeads;
		[SerializeField]
		GameObject _Botonera;
		private Camera _guiCamera;
		private Game _game;
		/// <summary>
		/// Set when a touch begins and required when a touch ends, so a tap counts only if its
		/// start was seen here. OnPointerDown clears it, so each began touch allows at most one
		/// tap.
		/// </summary>
		private bool touched;

		
		private void Start ()
		{

				transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor (), Configuration.Instance.getScaleYFactor (), 1f);
				
				touched = false;

				var removeads = Market.Store.Instance.FindTicket ("removeads");
				// The remove-ads button shows only while that ticket is unbought.
				_btn_removeads.SetActive (!removeads.IsBought ());

				_game = GameObject.Find ("Game").GetComponent<Game> ();
				// Hidden until onAdWinClosed or onAdLoseClosed runs, so the player can't act
				// before the ad triggered below has closed.
				_Botonera.SetActive (false);
				_game.SavePlayerGameInfo ();
		
				BxAds.GetInstance ().AddListener (this);
		
				// Only a won race reports a win; a lost race and every other game mode report a
				// loss. Example: OneWay mode always calls OnLose.
				if (_game.GameMode == eGameMode.Race) {
						if (_game.getPlayerWinRace ()) {
								BxAds.GetInstance ().OnWin ();
						} else {
								BxAds.GetInstance ().OnLose ();
						}
				} else {
						BxAds.GetInstance ().OnLose ();
				}
		
				// If several cameras carry this name, the last one found is kept and used for
				// positioning.
				foreach (Camera c in Camera.allCameras) {
						if (c.name == "GUI Camera") {
								_guiCamera = c;
						}
				}
				transform.position = new Vector3 (_guiCamera.transform.position.x, _guiCamera.transform.position.y, _guiCamera.transform.position.z + 2f);
		}

		
		private void Update ()
		{
				leerTouch ();
		
		}

		
		void OnDestroy ()
		{
				BxAds.GetInstance ().RemoveListener (this);
		}

		
		private void ActivarBotones ()
		{
				_Botonera.SetActive (true);
		}
		
		private void buySuccess (Market.ITransaction transaction)
		{
				Debug.Log ("remove ads success");
				// Runs from the store once the purchase succeeds, so the panel matches the
				// now-bought ticket.
				_btn_removeads.SetActive (false);
		}

		
		void BtnRestart (bool b)
		{
				_game.init ();
		}

		
		private	void OnPointerDown (Vector3 position)
		{
				touched = false;
				foreach (Camera c in Camera.allCameras) {
						if (c.name == "GUI Camera") {
								Ray ray = c.ScreenPointToRay (position);
				
								RaycastHit hitInfo = new RaycastHit ();
								bool hit = Physics.Raycast (ray, out hitInfo, 10f, Layer);
				
								if (hit) {
										GameObject GO = hitInfo.transform.gameObject;
										switch (GO.name) {
					
										case "btn_restart":                    
												_game.init ();
												break;
		
										case "btn_mainmenu":
												_game.setMusic (false);					
												Application.LoadLevel ("SceneCarSelection");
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
						Application.LoadLevel ("SceneCarSelection");
				}
		
				if (Input.touches != null) {
						foreach (Touch t in Input.touches) {
								Vector3 positionTouch = Vector3.zero;
								positionTouch.x = t.position.x;
								positionTouch.y = t.position.y;
					
								if (t.phase == TouchPhase.Began) {
										touched = true;
								}
								if (t.phase == TouchPhase.Ended  && touched == true) {
										OnPointerDown (positionTouch);
								}
						}
				}
		}


		public void onAdLoadClosed ()
		{
		}
		
		/// <summary>
		/// Either ad outcome unlocks the same buttons; only the ad shown differs.
		/// </summary>
		public void onAdWinClosed ()
		{
				ActivarBotones ();
		}
		
		public void onAdLoseClosed ()
		{
				ActivarBotones ();
		}
		
		public void onAdExitClosed ()
		{
		}
		
}
