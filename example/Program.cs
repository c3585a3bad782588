// The engine's part: builds each scene that the screens load and plays it from commands typed one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Engine.start takes build as the way to make each level's objects; each command then feeds input
/// to Engine, runs frames and prints what is active.
/// </summary>
public static class Program {

	// Each scene as the list of its objects: "Name:Type" a root object with that component (named after
	// the type when Name is empty) and "^" before it a prefab; the names after a root are its children,
	// or "Parent/Name" another's. A plain name is a button, "Name=Field" one that the field Field also
	// takes; after a name, "*" is a button that lights, "#" a text, "/" a holder, "%" a level bar, "!" a
	// plain sprite.
	private const string OPTIONS = " btn_back btn_mainmenu btn_resume btn_restart btn_cruz btn_sound* btn_music*" + INPUTS;
	/// <summary>
	/// Each input-mode button is lit and also takes the field named after its "=", so
	/// btn_inputmode1 is found under key btninput1 too.
	/// </summary>
	private const string INPUTS = " btn_inputmode1=btn_input1* btn_inputmode2=btn_input2* btn_inputmode3=btn_input3*";
	/// <summary>
	/// The first three names go under whichever root comes before STANDS. PrefabsList:PrefabsList
	/// starts a root whose component is filled with bikes and riders as it is added.
	/// </summary>
	private const string STANDS = " area_rotation Panel_Blanco! Base/ PrefabsList:PrefabsList";
	/// <summary>
	/// The pause menu and end-of-race panel are ^ roots, so they become prefabs. Game's
	/// _guiInGameOptionsPrefab and _guiEndGamePrefab fields find them once key drops "prefab".
	/// </summary>
	private const string RACE = ":Game MusicSource:AudioSource ^:GuiInGameOptions" + OPTIONS
		+ " ^:GuiEndGame Botonera/ Botonera/btn_restart Botonera/btn_mainmenu Botonera/btn_removeads";

	/// <summary>
	/// Keyed by the level name build receives; a name not listed makes the indexer throw
	/// KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<string, string> _scenes = new Dictionary<string, string> {
		{ "SceneMainMenu", ":GuiMainMenu btn_play btn_options btn_leaderboard btn_rate btn_share btn_removeads :LeaderBoard" },
		{ "SceneOptions", ":GuiInGameOptions" + OPTIONS + " MusicSource:AudioSource" },
		{ "SceneCarSelection", ":GuiCarSelection btn_right btn_left btn_colorright btn_colorleft btn_back btn_play btn_store"
			+ " Ob_buy/ Ob_buy/btn_buy Ob_buy/LabelCarPrice# btn_engine/ btn_engine/btn_buyupgradeEngine"
			+ " btn_handling/ btn_handling/btn_buyupgradeHandling btn_brake/ btn_brake/btn_buyupgradeBrake LabelMoney#"
			+ " LabelUpgradeEnginePrice# LabelUpgradeHandlingPrice# LabelUpgradeBrakePrice# levelSpeed% levelHandling% levelBrake%"
			+ STANDS + " ^GuiConfirm/ btn_confirm_yes btn_confirm_no" },
		{ "SceneConductorSelection", ":GuiConductorSelection btn_right btn_left btn_back btn_play btn_store" + STANDS },
		{ "SceneModeSelection", ":GuiModeSelection btn_oneway btn_twoway btn_race btn_back" },
		{ "SceneTimeSelection", ":GuiTimeSelection btn_day btn_night btn_back" },
		{ "SceneInputSelection", ":GuiInputSelection btn_back btn_play" + INPUTS },
		{ "SceneStore", ":GuiStore btn_buy1 btn_buy2 btn_buy3 btn_buy4 btn_removeads/ btn_removeads/btn_remove_ads btn_unlockall/"
			+ " btn_unlockall/btn_unlock_all btn_fullVersion btn_restoreTransactions btn_back LabelMoney#" },
		{ "SceneInGame", RACE },
		{ "SceneInGameNight", RACE }
	};

	/// <summary>
	/// These frames run after each command's own input frames, so "wait 5" runs 15 frames.
	/// </summary>
	private const int SETTLE_FRAMES = 10;
	private static string _scene;

	public static void Main (string[] pArgs) {
		start (pArgs);
		string line;
		// Engine.quit is checked before reading, so a command that quits ends the loop without
		// waiting for another line.
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			command (line);
		}
	}

	// Starts the game at the screen size given as WIDTHxHEIGHT, else 800x480.
	public static void start (string[] pArgs) {
		// "1024x600" gives 1024 and 600. A size without "x" makes size[1] throw
		// IndexOutOfRangeException, and a part that is not an integer makes int.Parse throw.
		string[] size = (pArgs.Length > 0 ? pArgs[0] : "800x480").Split ('x');
		Engine.start (int.Parse (size[0]), int.Parse (size[1]), build, "SceneMainMenu");
		settle (0);
		printScreen ();
	}

	// Runs one typed command, then prints the screen.
	public static void command (string pLine) {
		// Empty entries are dropped, so a blank line runs and prints nothing.
		string[] words = pLine.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		// run returns false for an unknown or failed command, so its message stands alone with no
		// screen after it.
		if (words.Length > 0 && run (words) && !Engine.quit) {
			printScreen ();
		}
	}

	/// <summary>
	/// Accepts tap NAME, drag NAME DX, back, wait FRAMES, answer yes|no and finish win|lose COINS;
	/// anything else is reported as unknown.
	/// </summary>
	private static bool run (string[] pWords) {
		string verb = pWords[0];
		string name = pWords.Length > 1 ? pWords[1] : null;
		float number = 0;
		bool numbered = pWords.Length == 3 && float.TryParse (pWords[2], out number);
		// && binds tighter than ||, so this means tap with exactly two words or drag with a
		// number; "tap btn_play 5" is unknown.
		if (verb == "tap" && pWords.Length == 2 || verb == "drag" && numbered) {
			GameObject target = GameObject.Find (name);
			if (target == null) {
				Console.WriteLine ("no " + name + " on the screen");
				return false;
			}
			Vector3 center = target.transform.position;
			touch (center.x, center.y, TouchPhase.Began);
			// A drag of 100 sends Began at the centre, Moved at +25, +50, +75 and +100, then Ended
			// at +100; a tap skips the loop.
			for (int step = 1; verb == "drag" && step <= 4; step++) {
				touch (center.x + number * step / 4, center.y, TouchPhase.Moved);
			}
			touch (center.x + number, center.y, TouchPhase.Ended);
			return settle (0);
		}
		if (verb == "back" && pWords.Length == 1) {
			Engine.setInput (new Touch[0], KeyCode.Escape);
			return settle (1);
		}
		// A negative count runs fewer frames, and none from -10 down.
		if (verb == "wait" && pWords.Length == 2 && int.TryParse (name, out int frames)) {
			return settle (frames);
		}
		if (verb == "answer" && pWords.Length == 2 && (name == "yes" || name == "no")) {
			if (!BxAds.GetInstance ().answer (name == "yes")) {
				Console.WriteLine ("no prompt to answer");
			}
			return settle (0);
		}
		if (verb == "finish" && numbered && (name == "win" || name == "lose")) {
			GameObject game = GameObject.Find ("Game");
			if (game == null) {
				Console.WriteLine ("no race on the screen");
				return false;
			}
			game.GetComponent<Game> ().finishRace (name == "win", number);
			return settle (0);
		}
		Console.WriteLine ("unknown command: " + string.Join (" ", pWords));
		return false;
	}

	// One frame with one touch at this point of the world, which the GUI camera at the origin shows at the screen's centre.
	private static void touch (float pX, float pY, TouchPhase pPhase) {
		// At 800x480, world point (-350, 200) becomes screen point (50, 440), which
		// Camera.ScreenPointToRay turns back into (-350, 200).
		Engine.setInput (new Touch[] { new Touch { position = new Vector2 (pX + Screen.width / 2f, pY + Screen.height / 2f), phase = pPhase } });
		Engine.frame ();
	}

	private static bool settle (int pFrames) {
		for (int i = 0; i < pFrames + SETTLE_FRAMES; i++) {
			Engine.frame ();
		}
		return true;
	}

	private static void printScreen () {
		Console.WriteLine ("scene " + _scene);
		// An object gives a line for each collider, text and renderer it has; a lit btn_sound
		// prints as a button, and its child prints as "shown btn_sound/btnOn".
		foreach (GameObject o in Engine.objects.Where (o => o.activeInHierarchy)) {
			if (o.GetComponent<BoxCollider> () != null) {
				Console.WriteLine ("button " + o.name);
			}
			if (o.GetComponent<TextMesh> () != null) {
				Console.WriteLine ("text " + o.name + " " + o.GetComponent<TextMesh> ().text);
			}
			if (o.GetComponent<Renderer> () != null) {
				Console.WriteLine ("shown " + (o.transform.parent == null ? "" : o.transform.parent.name + "/") + o.name);
			}
		}
	}

	// Builds the scene as the engine would from its file, and sets the serialized fields by name.
	private static void build (string pLevel) {
		_scene = pLevel;
		// A list, not a dictionary: names repeat across roots and under lit buttons, and an
		// aliased button has two keys.
		List<KeyValuePair<string, GameObject>> made = new List<KeyValuePair<string, GameObject>> ();
		List<GameObject> prefabs = new List<GameObject> ();
		new GameObject ("GUI Camera").AddComponent<Camera> ();
		new GameObject ("Background").AddComponent<BackGroundScale> ();
		GameObject root = null;
		// Counted across the whole level, not per root, so buttons under different roots never
		// share a grid cell.
		int slot = 0;
		foreach (string token in _scenes[pLevel].Split (' ')) {
			char kind = token[token.Length - 1];
			string body = token.TrimStart ('^').TrimEnd ('*', '#', '/', '%', '!');
			if (token[0] == '^' || body.Contains (':')) {
				string[] typed = body.Split (':');
				// ":Game" names the object after its type, Game; "MusicSource:AudioSource" names
				// it MusicSource; "^GuiConfirm/" has one part, so it makes a root with no
				// component.
				root = make (made, typed[0] == "" ? typed[1] : typed[0], null);
				// z 5 puts roots and the buttons placed from them in front of the camera, within
				// Physics.Raycast's depth test.
				root.transform.position = new Vector3 (0, 0, 5);
				if (typed.Length == 2) {
					// The type is searched in Game's assembly, then the engine's as named, then
					// with "UnityEngine." added, so "AudioSource" finds UnityEngine.AudioSource.
					Type type = typeof(Game).Assembly.GetType (typed[1]) ?? typeof(Engine).Assembly.GetType (typed[1]) ?? typeof(Engine).Assembly.GetType ("UnityEngine." + typed[1]);
					component (root, type, "AddComponent");
				}
				if (token[0] == '^') {
					prefabs.Add (root);
				}
				continue;
			}
			string[] aliased = body.Split ('=');
			string[] path = aliased[0].Split ('/');
			// "Ob_buy/btn_buy" goes under the latest object named Ob_buy, so a holder must come
			// before its children.
			GameObject o = make (made, path.Last (), path.Length == 2 ? made.Last (m => m.Value.name == path[0]).Value : root);
			if (aliased.Length == 2) {
				// "btn_inputmode1=btn_input1*" adds the same object again under key btninput1.
				made.Add (new KeyValuePair<string, GameObject> (key (aliased[1]), o));
			}
			if (kind == '#') {
				o.AddComponent<TextMesh> ();
			} else if (kind == '!') {
				o.AddComponent<Renderer> ();
			} else if (kind == '%') {
				// Their keys, bar and barNext, are what LevelBar's _bar and _barNext fields look
				// for.
				o.AddComponent<LevelBar> ();
				make (made, "bar", o);
				make (made, "barNext", o);
			} else if (kind != '/') {
				// Buttons sit on a grid of the 800x480 layout, so that no two overlap.
				o.transform.position = root.transform.position + new Vector3 (-350 + slot % 8 * 100, 200 - slot / 8 * 60, 0);
				o.AddComponent<BoxCollider> ().size = new Vector3 (90, 50, 0);
				// Slot 9 is column 1, row 1: offset (-250, 140) from the root.
				slot++;
			}
			if (kind == '*') {
				o.AddComponent<BtnController> ();
				make (made, "btnOn", o).AddComponent<Renderer> ();
			}
		}
		// Distinct drops an aliased object's second entry; only the behaviour
		// GetComponent<MonoBehaviour> returns is wired.
		foreach (GameObject o in made.Select (m => m.Value).Distinct ()) {
			wire (o.GetComponent<MonoBehaviour> (), made);
		}
		prefabs.ForEach (Engine.makePrefab);
	}

	private static GameObject make (List<KeyValuePair<string, GameObject>> pMade, string pName, GameObject pParent) {
		GameObject o = new GameObject (pName);
		if (pParent != null) {
			o.transform.parent = pParent.transform;
		}
		pMade.Add (new KeyValuePair<string, GameObject> (key (pName), o));
		return o;
	}

	private static string key (string pName) {
		string k = pName.Replace ("_", "").ToLower ();
		// "_guiEndGamePrefab" gives "guiendgameprefab", then "guiendgame", the key of the root
		// named GuiEndGame.
		return k.EndsWith ("prefab") ? k.Substring (0, k.Length - 6) : k;
	}

	private static object component (GameObject pObject, Type pType, string pMethod) {
		object c = typeof(GameObject).GetMethod (pMethod).MakeGenericMethod (pType).Invoke (pObject, null);
		if (c is PrefabsList) {
			// Runs whenever the call yields a PrefabsList, fetched as well as added.
			fillPrefabs ((PrefabsList) c);
		}
		return c;
	}

	// Each serialized field takes the object of its name, one in the behaviour's own object first.
	private static void wire (MonoBehaviour pBehaviour, List<KeyValuePair<string, GameObject>> pMade) {
		if (pBehaviour == null) {
			return;
		}
		foreach (FieldInfo f in pBehaviour.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			if (f.GetCustomAttribute<SerializeField> () == null) {
				continue;
			}
			// Objects with the field's key inside the behaviour's own hierarchy come first, then
			// made's order, so levelHandling's _bar takes its own bar child, not levelSpeed's.
			GameObject target = pMade.Where (m => m.Key == key (f.Name)).Select (m => m.Value)
				.OrderBy (o => inside (o.transform, pBehaviour.transform) ? 0 : 1).FirstOrDefault ();
			if (f.FieldType == typeof(LayerMask)) {
				// -1 sets every bit, so raycasts using this mask hit any layer.
				f.SetValue (pBehaviour, new LayerMask { value = -1 });
			} else if (target != null) {
				f.SetValue (pBehaviour, f.FieldType == typeof(GameObject) ? target : component (target, f.FieldType, "GetComponent"));
			}
		}
	}

	private static bool inside (Transform pTransform, Transform pAncestor) {
		return pTransform != null && (pTransform == pAncestor || inside (pTransform.parent, pAncestor));
	}

	// Blank bikes and riders that carry the game's components, in the order of their types.
	private static void fillPrefabs (PrefabsList pList) {
		pList.gameObject.tag = "PrefabsList";
		List<GameObject> cars = new List<GameObject> ();
		List<GameObject> conductors = new List<GameObject> ();
		// Enum order fixes list order, so index (int)car matches PrefabsList.getPlayerCar.
		foreach (ePlayerCarType car in Enum.GetValues (typeof(ePlayerCarType))) {
			int i = (int) car;
			Transform handlebar = placeholder (car.ToString (), "handlebar", new Vector3 (0.4f, 1.1f, 0), cars);
			CarController controller = cars.Last ().AddComponent<CarController> ();
			set (controller, "_carType", car);
			set (controller, "_wheelRadius", 0.3f + 0.02f * i);
			set (controller, "_mancuernaPoint", handlebar);
			// There are three colours, so setPlayerColor accepts 0 to 2 and refuses any other
			// index.
			set (controller, "_colors", new Color[] { new Color { r = 1, a = 1 }, new Color { g = 1, a = 1 }, new Color { b = 1, a = 1 } });
			// There is one value per upgrade level 0 to 3; CarVespa (2) gets engine 12, 14, 16,
			// 18, while handling falls by one per type.
			set (controller, "_engineLevels", new float[] { 10 + i, 12 + i, 14 + i, 16 + i });
			set (controller, "_brakeLevels", new float[] { 5 + i, 6 + i, 7 + i, 8 + i });
			set (controller, "_handlingLevels", new float[] { 8 - i, 9 - i, 10 - i, 11 - i });
		}
		foreach (ePlayerConductorType conductor in Enum.GetValues (typeof(ePlayerConductorType))) {
			Transform hand = placeholder (conductor.ToString (), "hand", new Vector3 (0.3f, 1.3f, 0.2f), conductors);
			set (conductors.Last ().AddComponent<AnimatorToRagdoll> (), "_manoPoint", hand);
		}
		set (pList, "_playerCars", cars);
		set (pList, "_playerConductors", conductors);
	}

	private static Transform placeholder (string pName, string pPointName, Vector3 pPoint, List<GameObject> pList) {
		GameObject o = new GameObject (pName);
		o.AddComponent<Rigidbody> ();
		o.AddComponent<Renderer> ();
		o.AddComponent<AudioListener> ();
		GameObject point = new GameObject (pPointName);
		point.transform.parent = o.transform;
		point.transform.position = pPoint;
		Engine.makePrefab (o);
		pList.Add (o);
		return point.transform;
	}

	private static void set (object pTarget, string pField, object pValue) {
		// Only private instance fields are found; a misspelt name gives a null FieldInfo and a
		// NullReferenceException.
		pTarget.GetType ().GetField (pField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (pTarget, pValue);
	}
}
