/*
 * Drives the rider selection screen, which shows the saved vehicle with a rider seated on it.
 * Start spawns the vehicle from the same seven-entry order and then the saved rider from a
 * three-entry order. The rider is placed at the vehicle's position, parented to it, and aligned to
 * its handle point shortly after spawning. Update fades Panel_Blanco out while it is active, reads
 * touches, and spins the vehicle, which carries the rider along, either on a timer or by drag.
 * Taps switch riders, go back to vehicle selection or to the store, or save the rider and load the
 * mode selection scene.
 */
using Market;
using UnityEngine;

public class GuiConductorSelection : MonoBehaviour {
	
	private enum eBuyType {
		Car = 0,
		Engine = 1,
		Handling = 2,
		Brake = 3
	};

	private eBuyType _buyType;
	
	/** FIELDS **/
	[SerializeField] private LayerMask Layer;
	[SerializeField] private GameObject btn_play;
	[SerializeField] private GameObject Ob_buy;
	[SerializeField] private GameObject btn_buy;
	[SerializeField] private GameObject btn_engine;
	[SerializeField] private GameObject btn_handling;
	[SerializeField] private GameObject btn_brake;
	[SerializeField] private GameObject Panel_Blanco;
	[SerializeField] private GameObject Panel_Piso;
	
	/** PREFABS **/
	[SerializeField] private GameObject GuiConfirmPrefab;
	
	/** TEXT MESHS **/
	[SerializeField] private TextMesh LabelMoney;
	[SerializeField] private TextMesh LabelCarPrice;
	
	[SerializeField] private TextMesh LabelUpgradeEnginePrice;
	[SerializeField] private TextMesh LabelUpgradeBrakePrice;
	[SerializeField] private TextMesh LabelUpgradeHandlingPrice;
	
	/** INDICATORS **/
	[SerializeField] private LevelBar _levelSpeed;
	[SerializeField] private LevelBar _levelHandling;
	[SerializeField] private LevelBar _levelBrake;
	
	/** STANDS **/
	[SerializeField] private Transform _base;
	
	/// <summary>
	/// Browsing order for riders; IndexCond wraps over its three entries.
	/// </summary>
	private ePlayerConductorType[] _orderConductorType = new ePlayerConductorType[3];
	private ePlayerConductorType _selectedConductorType;
	private GameObject _selectedConductor;
	private GameObject _guiConfirm;
	
	private float _lastX;
	private bool rotateAreaTouched;
	private int IndexCond;
	
	/**** Car ***/
	private ePlayerCarType[] _orderCarType = new ePlayerCarType[7];
	private ePlayerCarType _selectedCarType;
	private GameObject _selectedCar;
	private int IndexCar;
	
	/** COLORS **/
	private Color color = new Color();
	private Color colorPISO = new Color();
	
	private GameObject _body;
	/// <summary>
	/// When set, the rightward rider switch is deferred to the start of the next Update.
	/// </summary>
	private bool _preNext;
	
	void Start () {
		transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);
		// Starts the panel fully opaque, so FadeOut takes alpha down from 1.
		color.a = 1;
		// When the configuration flag is set, a prompt is shown with clickFullVersion as its
		// answer callback.
		if (Configuration.Instance.getShowFullVersion()) {
			BxAds.GetInstance().Prompt("Race the Traffic Moto FULL",
		                           		"Would you like to buy Race the Traffic Moto FULL + AD-FREE?",
			                           clickFullVersion);
		}

		_orderCarType[0] = ePlayerCarType.CarXV750;
		_orderCarType[1] = ePlayerCarType.CarXR600r;
		_orderCarType[2] = ePlayerCarType.CarVespa;
		_orderCarType[3] = ePlayerCarType.CarT100;
		_orderCarType[4] = ePlayerCarType.CarDucati;
		_orderCarType[5] = ePlayerCarType.CarRoadGlide;
		_orderCarType[6] = ePlayerCarType.CarDucati1199;
		_selectedCarType = Configuration.Instance.getPlayerCarType ();
		IndexCar = Configuration.Instance.getIndexCarSelect ();
		_selectedCarType = _orderCarType[IndexCar];
		// The vehicle is spawned first because instantiatePlayerConductor reads _selectedCar's
		// position and rotation.
		instantiatePlayerCar ();

		
		_orderConductorType[0] = ePlayerConductorType.BikerMale;
		_orderConductorType[1] = ePlayerConductorType.FatMale;
		_orderConductorType[2] = ePlayerConductorType.SexyGirl;
		_selectedConductorType = Configuration.Instance.getPlayerConductorType ();
		IndexCond = Configuration.Instance.getIndexConductorSelect ();
		_selectedConductorType = _orderConductorType[IndexCond];
		instantiatePlayerConductor ();
	}
	
	void Update () {
		
		// Checked before anything else in the frame, so a switch requested by a btn_right tap in
		// the previous frame happens here rather than inside the touch loop.
		if (_preNext) {
			_preNext = false;
			showNextConductor ();
		}

		if (Panel_Blanco.activeInHierarchy) {
			FadeOut ();
		}

		leerTouch ();
		if (!rotateAreaTouched) {
			rotateCar ();
		}
		// Pins x and z to 0 after rotation, so only the fall along y moves the vehicle.
		_selectedCar.transform.position = new Vector3(0, _selectedCar.transform.position.y, 0);
		rotateAreaTouched = false;
	}
	
	public void FadeOut(){
		// Alpha drops by the frame time, so starting from 1 the fade takes about one second; below
		// 0.01 the panel is deactivated, which stops further calls.
		if (color.a >= 0.01f ) {
			color.a -= Time.deltaTime;
			Panel_Blanco.renderer.material.color = color;
		} else {
			Panel_Blanco.SetActive(false);
		}
	}
	
	private void OnPointerDown (Vector3 position) {
		_lastX = position.x;
		foreach (Camera cam in Camera.allCameras) {
			if (cam.name == "GUI Camera") {
				Ray ray = cam.ScreenPointToRay (position);
				RaycastHit hit = new RaycastHit ();
				
				bool returnfromRaycast = Physics.Raycast (ray, out hit, 10, Layer);
				if (returnfromRaycast) {
					GameObject obj = hit.transform.gameObject;
					switch (obj.name) {
					case "btn_right":
						_body = GameObject.Find ("bodyConductor");
						_preNext = true;
						break;
					case "btn_left":
						showPrevConductor ();
						break;
					case "btn_colorright":
						break;
					case "btn_colorleft":
						break;
					case "btn_back":
						Application.LoadLevel ("SceneCarSelection");
						break;
					// Saves the rider type and index, then loads the next scene directly, with no
					// fade.
					case "btn_play":
						Configuration.Instance.setPlayerConductorType (_selectedConductorType);
						Configuration.Instance.setIndexConductorSelected(IndexCond);
						Application.LoadLevel ("SceneModeSelection");
						break;
					case "btn_confirm_no":
						Destroy(_guiConfirm);
						break;
					case "btn_store":
						Application.LoadLevel("SceneStore");
						break;
					default:
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces the rider. It spawns the prefab at the vehicle's position and rotation, sets the
	/// seated pose for the vehicle type, and schedules posisionartipo 0.02 seconds later. It then
	/// parents the rider to the vehicle, lifts the vehicle to y 5 and gives it a downward velocity
	/// of 20.
	/// </summary>
	private void instantiatePlayerConductor() {
		if (_selectedConductor != null) {
			Destroy(_selectedConductor);
		}

		_selectedConductor = (GameObject) Instantiate (GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getPlayerConductor(_selectedConductorType), _selectedCar.transform.position, new Quaternion(0,0,0,0));
		_selectedConductor.transform.rotation = _selectedCar.transform.rotation;
		Destroy (_selectedConductor.GetComponent<AudioListener>());
		
		_selectedConductor.GetComponent<AnimatorToRagdoll>().setSitDown (_selectedCarType);

		// Delayed call: the hand alignment uses the positions read when it runs, not the current
		// ones.
		Invoke ("posisionartipo", 0.02f);

		_selectedConductor.transform.parent = _selectedCar.transform;
		// base is the C# base-class access, so x and z come from this component's own transform,
		// not from the _base field.
		_selectedCar.transform.position = new Vector3 (base.transform.position.x, 5, base.transform.position.z);
		_selectedCar.rigidbody.velocity = new Vector3 (0, -20, 0);
	}

	/// <summary>
	/// Shifts the rider by the vector from its hand point to the vehicle's handle point; for
	/// example, a handle at (0,3,1) and a hand at (0,2.5,1.2) move it by (0,0.5,-0.2).
	/// </summary>
	private void posisionartipo () {
		Vector3 distanceToHandle = _selectedCar.GetComponent<CarController>().getMancuernaPoint().position - _selectedConductor.GetComponent<AnimatorToRagdoll>().getManoPoint();
		_selectedConductor.transform.position += distanceToHandle;
	}
	
	private void instantiatePlayerCar() {
		if (_selectedCar != null) {
			Destroy(_selectedCar);
		}
		// Spawned at height 5 with no velocity set here; the downward push comes later, from
		// instantiatePlayerConductor.
		_selectedCar = (GameObject) Instantiate (GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getPlayerCar(_selectedCarType), new Vector3(0, 5, 0), new Quaternion(0,0,0,0));

		_selectedCar.transform.rotation = Quaternion.Euler (2, 165, 5); // NOT CHANGE
		GameObject.Find ("Base").transform.rotation = Quaternion.Euler (0, 220, 0);
		Destroy (_selectedCar.GetComponent<AudioListener>());
	}
	
	/// <summary>
	/// Drag handler: hits on area_rotation rotate the vehicle, and _lastX always follows the latest
	/// Moved sample.
	/// </summary>
	private void OnPointerHold(Vector3 position){
		foreach (Camera cam in Camera.allCameras) {
			if (cam.name == "GUI Camera") {
				
				Ray ray = cam.ScreenPointToRay (position);
				RaycastHit hit = new RaycastHit ();
				bool returnfromRaycast = Physics.Raycast (ray, out hit, 10, Layer);
				if (returnfromRaycast) {
					GameObject obj = hit.transform.gameObject;
					switch (obj.name) {
					case "area_rotation":
						rotateCar(position.x);
						rotateAreaTouched = true;
						break;
					default:
						break;
					}
				}
			}
		}
		
		_lastX = position.x;
	}
	
	/// <summary>
	/// Escape returns to vehicle selection; touches are split by phase, with Ended acting as a tap
	/// and Moved as a drag.
	/// </summary>
	private void leerTouch(){
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel("SceneCarSelection");
		}
		
		foreach( Touch touch in Input.touches) {
			Vector3 position = Vector3.zero;
			position.x = touch.position.x;
			position.y = touch.position.y;
			
			if(touch.phase == TouchPhase.Began){
				_lastX = position.x;
			}
			else if(touch.phase == TouchPhase.Ended) {
				OnPointerDown(position);
			}
			else if(touch.phase == TouchPhase.Moved) {
				OnPointerHold(position);
			}
		}
	}
	
	private void rotateCar() {
		Vector3 tempRot = _base.rotation.eulerAngles;
		tempRot.y += 20 * Time.deltaTime;
		// The rider turns along with the vehicle because it is parented to it.
		_selectedCar.transform.rotation = Quaternion.Euler(tempRot);
		_base.rotation = Quaternion.Euler (tempRot);
	}
	
	private void rotateCar(float pPointX) {
		Vector3 tempRot = _base.rotation.eulerAngles;
		// Half a degree per pixel; for example, a 40 pixel drag to the right lowers the yaw by 20
		// degrees.
		tempRot.y += (_lastX - pPointX)*0.5f;
		_selectedCar.transform.rotation = Quaternion.Euler(tempRot);
		_base.rotation = Quaternion.Euler (tempRot);
	}

	private void showNextConductor() {
		// Wraps from 2 back to 0; showPrevConductor wraps from 0 to 2.
		IndexCond++;
		if (IndexCond == _orderConductorType.Length) {
			IndexCond = 0;
		}
		
		_selectedConductorType = _orderConductorType[IndexCond];
		instantiatePlayerConductor ();
	}
	
	private void showPrevConductor() {
		IndexCond--;
		if (IndexCond == -1) {
			IndexCond = _orderConductorType.Length-1;
		}
		
		_selectedConductorType = _orderConductorType[IndexCond];
		instantiatePlayerConductor ();
	}

	private void showUpgradeLevel (eUpgradeType pType) {
		return;
	}
	
	/// <summary>
	/// Callback for the prompt: a true answer opens a store listing in the browser.
	/// </summary>
	private void clickFullVersion(bool pValue) {
		if (pValue) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.quaroteclimited.racethetrafficmotofull");
		}
	}
}
