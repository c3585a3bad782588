/*
 * Runs the options panel both from the main menu and as an in-game overlay, telling the two apart
 * by whether an object named "Game" exists. It mirrors the configuration's music, sound and
 * input-mode settings on button sprites and writes changes back to the configuration. Restart and
 * main menu don't act at once: the tap records the choice and reports a loss to the ad system, and
 * onAdLoseClosed carries it out after the ad closes. Resume, the close button or Escape in game
 * set the game state back to begin and destroy the panel.
 */
using UnityEngine;

public class GuiInGameOptions : MonoBehaviour,IBXListener
{
	
	[SerializeField]
	LayerMask
		Layer;
	
	[SerializeField]
	GameObject _btn_back;
	
	[SerializeField]
	GameObject _btn_mainmenu;
	
	[SerializeField]
	GameObject _btn_resume;
	
	[SerializeField]
	GameObject _btn_restart;
	
	[SerializeField]
	GameObject _btn_input1;
	
	[SerializeField]
	GameObject _btn_input2;
	
	[SerializeField]
	GameObject _btn_input3;
	
	[SerializeField]
	GameObject _btn_sound;
	
	[SerializeField]
	GameObject _btn_music;
	
	Camera _guiCamera;
	/// <summary>
	/// True when opened during play; decides which buttons show and where close and Escape lead.
	/// </summary>
	bool _inGame;
	/// <summary>
	/// Remembers whether restart or main menu started the pending ad; read by onAdLoseClosed.
	/// </summary>
	bool _restartPressed;
	
	private void Awake ()
	{
	}
	
	private void Start ()
	{
		
		transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor (), Configuration.Instance.getScaleYFactor (), 1f);
		
		
		// Sprites start from the saved settings, so the buttons show the current state before any
		// tap.
		_btn_music.GetComponent<BtnController>().changeSprite(Configuration.Instance.getMusic());
		_btn_sound.GetComponent<BtnController>().changeSprite(Configuration.Instance.getSound());
		
		GameObject game = GameObject.Find ("Game");
		if (game == null)
			_inGame = false;
		else
			_inGame = true;
		
		// From the main menu only the back button shows; in game the main menu, resume and restart
		// buttons show instead.
		setMainMenuOptions (!_inGame);
		
		foreach (Camera c in Camera.allCameras) {
			if (c.name == "GUI Camera") {
				_guiCamera = c;
			}
		}
		// Places the panel 10 units in front of the last camera named "GUI Camera".
		transform.position = new Vector3 (_guiCamera.transform.position.x, _guiCamera.transform.position.y, _guiCamera.transform.position.z + 10f);
		
		loadBtn_modes ();
		
		BxAds.GetInstance ().AddListener (this);
	}
	
	private void Update ()
	{
		leerTouch ();
	}
	
	private void setInputMode (eInputMode turn, eInputMode acceleration)
	{
		Configuration.Instance.setTurnMode (turn);
		Configuration.Instance.setAccelerationMode (acceleration);
		// Refreshing after the change lights the chosen mode at once.
		loadBtn_modes ();
	}
	
	private void loadBtn_modes ()
	{
		
		// All three sprites are cleared, then at most one lights for the turn/acceleration pair it
		// matches. Example: turnTouchButton with accelerateTouchButton lights only input2; a pair
		// matching none of the three leaves all off.
		sInputMode InputMode = Configuration.Instance.getInputMode ();
		
		BtnController input1 = _btn_input1.GetComponent<BtnController> ();
		BtnController input2 = _btn_input2.GetComponent<BtnController> ();
		BtnController input3 = _btn_input3.GetComponent<BtnController> ();
		
		input1.changeSprite (false);
		input2.changeSprite (false);
		input3.changeSprite (false);
		if (InputMode.turnMode == eInputMode.turnAccelerometer && InputMode.accelerateMode == eInputMode.accelerateTouchArea) {
			input1.changeSprite (true);
		}
		if (InputMode.turnMode == eInputMode.turnTouchButton && InputMode.accelerateMode == eInputMode.accelerateTouchButton) {
			input2.changeSprite (true);
		}
		if (InputMode.turnMode == eInputMode.turnTouchArea && InputMode.accelerateMode == eInputMode.accelerateAutomatic) {
			input3.changeSprite (true);
		}
	}
	
	private void mainMenu ()
	{
		// Game info is saved before the scene changes.
		GameObject.Find ("Game").GetComponent<Game> ().SavePlayerGameInfo ();
		GameObject.Find ("Game").GetComponent<Game> ().setMusic (false);
	
		Application.LoadLevel ("SceneCarSelection");
		// Time.timeScale is global and persists across scene loads, so it is reset to 1 for the
		// next scene.
		Time.timeScale = 1;
	}
	
	private void BtnRestart ()
	{
		GameObject.Find ("Game").GetComponent<Game> ().SavePlayerGameInfo ();
		GameObject.Find ("Game").GetComponent<Game> ().init ();
	}
	
	public void setMainMenuOptions (bool pValue)
	{
		_btn_back.SetActive (pValue);
		_btn_mainmenu.SetActive (!pValue);
		_btn_resume.SetActive (!pValue);
		_btn_restart.SetActive (!pValue);
	}
	
	private void changeSound ()
	{
		
		// The configuration toggles the flag; the new value is read back so sprite and volume
		// follow what was stored.
		Configuration.Instance.changeSound ();
		bool value = Configuration.Instance.getSound ();
		_btn_sound.GetComponent<BtnController> ().changeSprite (value);
		
		if (value) {
			// AudioListener.volume is global, so sound off mutes all audio, not just effects.
			AudioListener.volume = 1f;
		} else {
			AudioListener.volume = 0f;
		}
	}
	
	private void changeMusic ()
	{
		
		Configuration.Instance.changeMusic ();
		bool value = Configuration.Instance.getMusic ();
		_btn_music.GetComponent<BtnController> ().changeSprite (value);
		
		if (value) {
			// Music plays from an object named "MusicSource", so only that source's volume
			// changes.
			GameObject.Find ("MusicSource").audio.volume = 1f;
		} else {
			GameObject.Find ("MusicSource").audio.volume = 0f;
		}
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
					
					case "btn_restart":
						// Nothing happens yet: the flag picks the action, and OnLose starts the ad
						// whose close runs it in onAdLoseClosed.
						_restartPressed = true;
						BxAds.GetInstance ().OnLose ();
						break;
					case "btn_mainmenu":
						_restartPressed = false;
						BxAds.GetInstance ().OnLose ();
																								
						break;
					
					case "btn_resume":                    
						GameObject.Find ("Game").GetComponent<Game> ().setGameState (eGameState.begin);
						Destroy (gameObject);
	                    break;
						
					case "btn_back":
						Application.LoadLevel ("SceneMainMenu");
						break;
												
					case "btn_cruz":
						
						// Close resumes play when in game and goes to the main menu scene
						// otherwise.
						if (_inGame) {
							GameObject.Find ("Game").GetComponent<Game> ().setGameState (eGameState.begin);
							Destroy (gameObject);
						} else {
							Application.LoadLevel ("SceneMainMenu");
						}
						break;
						
					case "btn_inputmode1":
						setInputMode (eInputMode.turnAccelerometer, eInputMode.accelerateTouchArea);
						break;
					case "btn_inputmode2":
						setInputMode (eInputMode.turnTouchButton, eInputMode.accelerateTouchButton);
						break;
					case "btn_inputmode3":
						setInputMode (eInputMode.turnTouchArea, eInputMode.accelerateAutomatic);
						break;
					case "btn_music":
						changeMusic ();
						break;
					case "btn_sound":
						changeSound ();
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
		
		// The two checks exclude each other through _inGame, so Escape does one thing per frame.
		if (!_inGame && Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel ("SceneMainMenu");
		}
		if (_inGame && Input.GetKeyDown (KeyCode.Escape)) {
			GameObject.Find ("Game").GetComponent<Game> ().setGameState (eGameState.begin);
			Destroy (gameObject);
		}
		if (Input.touches != null) {
			foreach (Touch t in Input.touches) {
				Vector3 positionTouch = Vector3.zero;
				positionTouch.x = t.position.x;
				positionTouch.y = t.position.y;
				// Buttons fire on touch end; each ended touch in a frame is hit-tested separately.
				if (t.phase == TouchPhase.Ended) {
					
					OnPointerDown (positionTouch);
					
				}
			}
		}
	}
	
	
	void OnDestroy ()
	{
		BxAds.GetInstance ().RemoveListener (this);
	}
	
	
	public void onAdLoadClosed ()
	{
	
	}

	public void onAdWinClosed ()
	{
		Debug.Log (" IBXListener - onAdWinClosed()");
	}
	
	public void onAdLoseClosed ()
	{	
		// Runs after the ad started by the restart or main menu tap has closed.
		if (_restartPressed) {
			BtnRestart ();
		} else {
			mainMenu ();
		}
	}
	
	public void onAdExitClosed ()
	{
		
	}
}
