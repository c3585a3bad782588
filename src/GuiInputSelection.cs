/*
 * Shows the three control schemes, lighting the one stored in the configuration and storing a new
 * one on tap. Play marks the screen as shown and asks the configuration to load the race, so time
 * selection skips this screen afterwards. Back and Escape return to time selection.
 */
using UnityEngine;

public class GuiInputSelection : MonoBehaviour
{
	
	[SerializeField]
	LayerMask
		Layer;
	
	[SerializeField]
	GameObject _btn_back;
	
	[SerializeField]
	GameObject _btn_play;
	
	[SerializeField]
	GameObject _btn_input1;
	
	[SerializeField]
	GameObject _btn_input2;
	
	[SerializeField]
	GameObject _btn_input3;
	
	private void Awake ()
	{
	}
	
	private void Start ()
	{
		transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor (), Configuration.Instance.getScaleYFactor (), 1f);
		loadBtn_modes ();
	}
	
	private void Update ()
	{
		leerTouch ();
	}
	
	private void setInputMode (eInputMode turn, eInputMode acceleration)
	{
		Configuration.Instance.setTurnMode (turn);
		Configuration.Instance.setAccelerationMode (acceleration);
		// Refreshing after saving makes the highlight follow the stored pair.
		loadBtn_modes ();
	}
	
	private void loadBtn_modes ()
	{
		
		// Each button stands for one fixed turn/acceleration pair; all are cleared, then the
		// matching one is lit. A stored pair that fits none leaves all three unlit.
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
					
					case "btn_play":
						// Once this flag is set, later runs go straight from time selection to the
						// race.
						Configuration.Instance.setInputSelectionShowed ();
						Configuration.Instance.loadIngame ();
						break;
					case "btn_back":
						Application.LoadLevel ("SceneTimeSelection");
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
			Application.LoadLevel ("SceneTimeSelection");
		}
		
		if (Input.touches != null) {
			foreach (Touch t in Input.touches) {
				Vector3 positionTouch = Vector3.zero;
				positionTouch.x = t.position.x;
				positionTouch.y = t.position.y;
				// Taps act when a touch ends, once per ended touch.
				if (t.phase == TouchPhase.Ended) {
					
					OnPointerDown (positionTouch);
					
				}
			}
		}
	}
}
