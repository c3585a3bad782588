/*
 * Drives the vehicle selection screen. Start builds a fixed seven-entry browsing order, restores
 * the saved index and spawns that vehicle. Each Update reads touches: a tap release raycasts
 * against buttons, and a drag turns the vehicle and its stand. Browsing destroys and respawns the
 * vehicle, and showCarInfo then refreshes stat bars, prices and which buy, upgrade and play
 * buttons are active, using Store tickets and the coin stock. Purchases go through a confirm
 * dialog, with _buyType remembering which buy button opened it, and play saves the choice before a
 * fade whose end loads the rider selection scene.
 */
using Market;
using UnityEngine;

public class GuiCarSelection : MonoBehaviour {

	/// <summary>
	/// Purchase kinds the confirm dialog can stand for; on confirmation every kind except Car maps
	/// to the matching eUpgradeType.
	/// </summary>
	private enum eBuyType {
		Car = 0,
		Engine = 1,
		Handling = 2,
		Brake = 3
	};

	/// <summary>
	/// Set by whichever buy button opened the dialog and read when btn_confirm_yes is tapped;
	/// before any buy button is tapped it holds the default value, Car.
	/// </summary>
	private eBuyType _buyType;

	/** FIELDS **/
	[SerializeField] private LayerMask Layer;
	[SerializeField] private GameObject btn_play;
	[SerializeField] private GameObject Ob_buy;
	[SerializeField] private GameObject btn_buy;
	[SerializeField] private GameObject btn_engine;
	[SerializeField] private GameObject btn_handling;
	[SerializeField] private GameObject btn_brake;
	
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

	/** PLANS **/
	[SerializeField] private GameObject Panel_Blanco;
	
	/** COLORS **/
	private Color color = new Color();

	/// <summary>
	/// Fixed browsing order; Index points into it and wraps at both ends in showNextCar and
	/// showPrevCar.
	/// </summary>
	private ePlayerCarType[] _orderCarType = new ePlayerCarType[7];
	private ePlayerCarType _selectedCarType;
	private GameObject _selectedCar;
	private GameObject _guiConfirm;
	
	/// <summary>
	/// Screen x of the previous touch sample, so a drag rotates by the distance moved since the
	/// last Moved event, not since the touch began.
	/// </summary>
	private float _lastX;
	/// <summary>
	/// Set by OnPointerHold when a drag lands on area_rotation and cleared at the end of each
	/// Update, so automatic spinning pauses only on frames that have such a drag.
	/// </summary>
	private bool rotateAreaTouched;
	private int Index;
	/// <summary>
	/// Guards Continuar, which FadeIn keeps calling every frame once alpha passes its threshold, so
	/// the scene load is requested only once.
	/// </summary>
	private bool _levelChanged;
	
	void Start () {
		transform.localScale = new Vector3 (Configuration.Instance.getScaleXFactor(), Configuration.Instance.getScaleYFactor(), 1);
		LabelMoney.text = Store.Instance.FindCoin ().Stock.ToString ("n0");
		_orderCarType[0] = ePlayerCarType.CarXV750;
		_orderCarType[1] = ePlayerCarType.CarXR600r;
		_orderCarType[2] = ePlayerCarType.CarVespa;
		_orderCarType[3] = ePlayerCarType.CarT100;
		_orderCarType[4] = ePlayerCarType.CarDucati;
		_orderCarType[5] = ePlayerCarType.CarRoadGlide;
		_orderCarType[6] = ePlayerCarType.CarDucati1199;
		_selectedCarType = Configuration.Instance.getPlayerCarType ();
		Index = Configuration.Instance.getIndexCarSelect ();
		// The stored index decides the vehicle shown; it must lie between 0 and 6, or the array
		// read throws.
		_selectedCarType = _orderCarType[Index];
		instantiatePlayerCar ();
		Panel_Blanco.SetActive (false);
		// The panel starts hidden and fully transparent; btn_play activates it, and FadeIn raises
		// alpha from this value.
		color.a = 0;
		Panel_Blanco.renderer.material.color = color;
	}
	
	public void Continuar(){
		if (!_levelChanged) {
			_levelChanged = true;
			Application.LoadLevel ("SceneConductorSelection");
		}
	}
	
	void Update () {
		// The panel is active only after btn_play, so the fade runs every frame until the scene
		// changes.
		if (Panel_Blanco.activeInHierarchy) {
			FadeIn ();
		}
		// Pins x and z to 0 while y stays free, letting the downward velocity set in
		// instantiatePlayerCar drop the vehicle into place.
		_selectedCar.transform.position = new Vector3(0, _selectedCar.transform.position.y, 0);
		// Input is read first, so rotateAreaTouched reflects this frame's drag before automatic
		// rotation is decided.
		leerTouch ();
		if (!rotateAreaTouched) {
			rotateCar ();
		}
		rotateAreaTouched = false;
	}

	public void FadeIn(){
		// Alpha grows by five times the frame time; at 60 frames per second that is about 0.083
		// per frame, so the threshold is crossed after roughly twelve frames.
		if (color.a <= 0.99 ) {
			color.a += Time.deltaTime*5;
			Panel_Blanco.renderer.material.color = color;
		} else {
			Continuar();
		}
	}

	/// <summary>
	/// Handles a tap on its release. Only the camera named GUI Camera casts a ray, limited to 10
	/// units and the Layer mask, and the hit object's name picks the action; names not listed do
	/// nothing.
	/// </summary>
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
					case "btn_Playerright":
						break;
					case "btn_Playerleft":
						break;
					case "btn_right":
						showNextCar ();
						break;
					case "btn_left":
						showPrevCar ();
						break;
					case "btn_colorright":
						showNextColor ();
						break;
					case "btn_colorleft":
						showPrevColor ();
						break;
					case "btn_back":
						Application.LoadLevel ("SceneMainMenu");
						break;
					// Saves the type and index before the fade starts, so the next scene reads the
					// chosen vehicle.
					case "btn_play":
						Configuration.Instance.setPlayerCarType (_selectedCarType);
						Configuration.Instance.setIndexCarSelected(Index);
						Panel_Blanco.SetActive (true);
						break;
					case "btn_buy":
						_buyType = eBuyType.Car;
						// Only the dialog is created here; nothing is bought until its yes button
						// is tapped.
						_guiConfirm = (GameObject) Instantiate(GuiConfirmPrefab);
						break;
					case "btn_buyupgradeEngine":
						_buyType = eBuyType.Engine;
						_guiConfirm = (GameObject) Instantiate(GuiConfirmPrefab);
						break;
					case "btn_buyupgradeHandling":
						_buyType = eBuyType.Handling;
						_guiConfirm = (GameObject) Instantiate(GuiConfirmPrefab);
						break;
					case "btn_buyupgradeBrake":
						_buyType = eBuyType.Brake;
						_guiConfirm = (GameObject) Instantiate(GuiConfirmPrefab);
						break;
					case "btn_confirm_yes":
						switch(_buyType) {
						case eBuyType.Car:
							buyCar();
							break;
						case eBuyType.Engine:
							buyUpgrade(eUpgradeType.Engine);
							break;
						case eBuyType.Handling:
							buyUpgrade(eUpgradeType.Handling);
							break;
						case eBuyType.Brake:
							buyUpgrade(eUpgradeType.Brake);
							break;
						}
						// The dialog is destroyed after every yes, whether or not buyCar or
						// buyUpgrade actually made a purchase.
						Destroy(_guiConfirm);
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
	/// Drag handler: rotation happens only when the current point hits area_rotation, but _lastX is
	/// updated on every Moved event, so the next delta is measured from the latest sample.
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
	
	private void leerTouch(){

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel("SceneMainMenu");
		}

		// Each touch is handled on its own. Began only records x, Ended acts as a tap and Moved as
		// a drag, while the Stationary and Canceled phases are ignored.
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
		// Automatic spin at 20 degrees per second, applied to the stand and copied onto the
		// vehicle so that both stay aligned.
		tempRot.y += 20 * Time.deltaTime;
		_selectedCar.transform.rotation = Quaternion.Euler(tempRot);
		_base.rotation = Quaternion.Euler (tempRot);
	}
	
	private void rotateCar(float pPointX) {
		Vector3 tempRot = _base.rotation.eulerAngles;
		// Half a degree per pixel: moving 40 pixels to the right gives (lastX - x) * 0.5 = -20,
		// lowering the yaw by 20 degrees.
		tempRot.y += (_lastX - pPointX)*0.5f;
		_selectedCar.transform.rotation = Quaternion.Euler(tempRot);
		_base.rotation = Quaternion.Euler (tempRot);
	}
	
	/// <summary>
	/// Replaces the shown vehicle with a fresh instance of the prefab for _selectedCarType. It is
	/// spawned at height 2 and pushed down at 10 units per second; then the object named Base is
	/// reset and the info panel is refreshed.
	/// </summary>
	private void instantiatePlayerCar() {
		if (_selectedCar != null) {
			Destroy(_selectedCar);
		}
		_selectedCar = (GameObject) Instantiate (GameObject.FindWithTag("PrefabsList").GetComponent<PrefabsList>().getPlayerCar(_selectedCarType), new Vector3(0, 2, 0), new Quaternion(0,0,0,0));

		_selectedCar.transform.rotation = Quaternion.Euler (5, 220, 5); // NOT CHANGE

		// Resets the object found by the name Base to a yaw of 220 degrees for every newly spawned
		// vehicle.
		GameObject.Find ("Base").transform.rotation = Quaternion.Euler (0, 220, 0);

		_selectedCar.rigidbody.velocity = new Vector3 (0,-10,0);
		// Strips the AudioListener component from the preview copy.
		Destroy (_selectedCar.GetComponent<AudioListener>());
		showCarInfo ();
	}
	
	/// <summary>
	/// Tries the stored color index plus one. setPlayerColor's result decides whether the new index
	/// is saved, so a rejected index leaves the stored color unchanged; there is no wraparound.
	/// </summary>
	private void showNextColor() {
		CarController _car = _selectedCar.GetComponent<CarController> ();
		int _color = Configuration.Instance.getPlayerCarColor (_car.getCarType())+1;
		if (_car.setPlayerColor (_color)) {
			Configuration.Instance.setPlayerCarColor(_car.getCarType(), _color );
		}
	}
	
	private void showPrevColor() {
		CarController _car = _selectedCar.GetComponent<CarController> ();
		int _color = Configuration.Instance.getPlayerCarColor (_car.getCarType())-1;
		if (_car.setPlayerColor (_color)) {
			Configuration.Instance.setPlayerCarColor(_car.getCarType(), _color );
		}
	}
	
	private void showNextCar() {
		// Wraps forward: from 6 the increment gives 7, which equals Length, so the index returns
		// to 0.
		Index++;
		if (Index == _orderCarType.Length) {
			Index = 0;
		}
		
		_selectedCarType = _orderCarType[Index];
		instantiatePlayerCar ();
	}
	
	private void showPrevCar() {
		// Wraps backward: from 0 the decrement gives -1, which becomes Length - 1, that is 6.
		Index--;
		if (Index == -1) {
			Index = _orderCarType.Length-1;
		}
		
		_selectedCarType = _orderCarType[Index];
		instantiatePlayerCar ();
	}
		
	/// <summary>
	/// Refreshes the whole panel for the current vehicle; it is called after every spawn and after
	/// each purchase.
	/// </summary>
	public void showCarInfo () {
		CarController car = _selectedCar.GetComponent<CarController> ();
		car.loadUpgrades ();
		// Speed bar values are engine levels scaled by 1.5 times the wheel radius; for example, a
		// radius of 0.4 gives a factor of 0.6, so level 5 shows as 3.
		float _velocidad = car.getWheelRadius () * 1.5f;
		
		_levelSpeed.setLevel (car.engine.getLevel()*_velocidad, car.engine.getMaxLevel ()*_velocidad, car.engine.getNextLevel ()*_velocidad);
		_levelBrake.setLevel (car.breakSystem.getLevel(), car.breakSystem.getMaxLevel(), car.breakSystem.getNextLevel());
		_levelHandling.setLevel (car.handling.getLevel(), car.handling.getMaxLevel(), car.handling.getNextLevel());
		
		TicketCar ticket = Store.Instance.FindCarTicket (_selectedCarType);
		// Owned means a quantity above zero; this value switches between the play and upgrade
		// buttons on one side and the buy group on the other.
		bool _preCarBought = ticket.Quantity > 0;
		
		btn_play.SetActive (_preCarBought);
		Ob_buy.SetActive (!_preCarBought);
		
		btn_engine.SetActive(_preCarBought);
		btn_handling.SetActive(_preCarBought);
		btn_brake.SetActive(_preCarBought);
		
		string _price = string.Empty;
		
		if (!_preCarBought) {
			_price = ticket.getPrice.ToString ("n0");
		}
		
		LabelCarPrice.text = _price;

		// Affordability is checked whether or not the vehicle is already owned.
		if (ticket.getPrice <= Store.Instance.FindCoin().Stock) {
			btn_buy.SetActive(true);
		} else {
			btn_buy.SetActive(false);
		}

		// These calls must run after the ownership SetActive calls above, because they can only
		// hide upgrade buttons that those calls enabled.
		showUpgradeLevel (eUpgradeType.Engine);
		showUpgradeLevel (eUpgradeType.Brake);
		showUpgradeLevel (eUpgradeType.Handling);
	}
	
	/// <summary>
	/// Shows the upgrade price, or an empty label at Store.MAX_UPGRADE_LEVEL, and hides that
	/// upgrade's button when it is maxed or costs more than the coin stock.
	/// </summary>
	private void showUpgradeLevel (eUpgradeType pType) {
		// Upgrades
		TicketCarUpgrade ticket = Store.Instance.FindUpgradeTicket (_selectedCarType, pType);
		
		// Reviso el upgrade nivel de cada uno
		float _coins = Store.Instance.FindCoin ().Stock;
		string _upgradePrice = string.Empty;
		
		if (ticket.upgradeLevel < Store.MAX_UPGRADE_LEVEL) {
			_upgradePrice = ticket.actualPrice.ToString ("n0");
		}

		switch (pType) {
		case eUpgradeType.Engine:
			LabelUpgradeEnginePrice.text = _upgradePrice;
			break;
		case eUpgradeType.Brake:
			LabelUpgradeBrakePrice.text = _upgradePrice;
			break;
		case eUpgradeType.Handling:
			LabelUpgradeHandlingPrice.text = _upgradePrice;
			break;
		}

		if (ticket.upgradeLevel >= Store.MAX_UPGRADE_LEVEL || ticket.actualPrice > _coins) {
			switch (pType) {
			case eUpgradeType.Engine:
				btn_engine.SetActive(false);
				break;
			case eUpgradeType.Brake:
				btn_brake.SetActive(false);
				break;
			case eUpgradeType.Handling:
				btn_handling.SetActive(false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Buys only when the vehicle is not yet owned, then refreshes the panel and the money label
	/// from the Store's new stock.
	/// </summary>
	private void buyCar() {
		TicketCar ticket = Store.Instance.FindCarTicket (_selectedCarType);
		if (ticket.Quantity == 0) {
			Store.Instance.buyCar (ticket);
			showCarInfo ();
			LabelMoney.text = Store.Instance.FindCoin ().Stock.ToString ("n0");
		}
	}
	
	/// <summary>
	/// Buys only below the maximum level; affordability is not checked here, only through
	/// showUpgradeLevel hiding the button.
	/// </summary>
	private void buyUpgrade(eUpgradeType pType) {
		TicketCarUpgrade ticket = Store.Instance.FindUpgradeTicket (_selectedCarType, pType);
		if (ticket.upgradeLevel < Store.MAX_UPGRADE_LEVEL) {
			Store.Instance.buyCarUpgrade (ticket);
			showCarInfo ();
			LabelMoney.text = Store.Instance.FindCoin ().Stock.ToString ("n0");
		}
	}
}
