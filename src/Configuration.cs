/*
 * Reads and writes the player's choices as PlayerPrefs integers through one shared instance made
 * on first use. Nothing is cached, so each get reads the stored value again. Enums are stored as
 * their numbers and cast back, and flags as 1 or 0. loadIngame picks the race scene by the night
 * flag, and getShowFullVersion asks the store's tickets.
 */
using Market;
using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs so that they last from screen to screen.
/// </summary>
public class Configuration {

	private static Configuration _instance;

	public static Configuration Instance {
		get {
			if (_instance == null) {
				_instance = new Configuration ();
			}
			return _instance;
		}
	}

	// The screens are laid out for 800x480.
	public float getScaleXFactor () {
		// At 1024 wide the factor is 1.28; at 800 it is 1.
		return Screen.width / 800f;
	}

	public float getScaleYFactor () {
		return Screen.height / 480f;
	}

	public ePlayerCarType getPlayerCarType () {
		return (ePlayerCarType) PlayerPrefs.GetInt ("playerCarType", 0);
	}

	public void setPlayerCarType (ePlayerCarType pValue) {
		PlayerPrefs.SetInt ("playerCarType", (int) pValue);
	}

	/// <summary>
	/// This getter and setIndexCarSelected share the key "indexCarSelect", as the conductor pair
	/// shares "indexConductorSelect".
	/// </summary>
	public int getIndexCarSelect () {
		return PlayerPrefs.GetInt ("indexCarSelect", 0);
	}

	public void setIndexCarSelected (int pValue) {
		PlayerPrefs.SetInt ("indexCarSelect", pValue);
	}

	public ePlayerConductorType getPlayerConductorType () {
		return (ePlayerConductorType) PlayerPrefs.GetInt ("playerConductorType", 0);
	}

	public void setPlayerConductorType (ePlayerConductorType pValue) {
		PlayerPrefs.SetInt ("playerConductorType", (int) pValue);
	}

	public int getIndexConductorSelect () {
		return PlayerPrefs.GetInt ("indexConductorSelect", 0);
	}

	public void setIndexConductorSelected (int pValue) {
		PlayerPrefs.SetInt ("indexConductorSelect", pValue);
	}

	public int getPlayerCarColor (ePlayerCarType pCar) {
		// There is one key per bike, with its enum name appended, as in "carColorCarVespa"; unset
		// means colour 0.
		return PlayerPrefs.GetInt ("carColor" + pCar, 0);
	}

	public void setPlayerCarColor (ePlayerCarType pCar, int pValue) {
		PlayerPrefs.SetInt ("carColor" + pCar, pValue);
	}

	public eGameMode getGameMode () {
		return (eGameMode) PlayerPrefs.GetInt ("gameMode", 0);
	}

	public void setGameMode (eGameMode pValue) {
		PlayerPrefs.SetInt ("gameMode", (int) pValue);
	}

	public bool getNightMode () {
		// Any stored value other than 1 reads as false.
		return PlayerPrefs.GetInt ("nightMode", 0) == 1;
	}

	public void setNightMode (bool pValue) {
		PlayerPrefs.SetInt ("nightMode", pValue ? 1 : 0);
	}

	public bool getInputSelectionShowed () {
		return PlayerPrefs.GetInt ("inputSelectionShowed", 0) == 1;
	}

	/// <summary>
	/// Only sets the flag; nothing here clears it again.
	/// </summary>
	public void setInputSelectionShowed () {
		PlayerPrefs.SetInt ("inputSelectionShowed", 1);
	}

	public bool getLoginLeaderboardShowed () {
		return PlayerPrefs.GetInt ("loginLeaderboardShowed", 0) == 1;
	}

	public void setLoginLeaderboardShowed () {
		PlayerPrefs.SetInt ("loginLeaderboardShowed", 1);
	}

	public void loadIngame () {
		if (getNightMode ()) {
			Application.LoadLevel ("SceneInGameNight");
		} else {
			Application.LoadLevel ("SceneInGame");
		}
	}

	public bool getSound () {
		// Sound and music default to on; changeSound and changeMusic flip the stored value.
		return PlayerPrefs.GetInt ("sound", 1) == 1;
	}

	public void changeSound () {
		PlayerPrefs.SetInt ("sound", getSound () ? 0 : 1);
	}

	public bool getMusic () {
		return PlayerPrefs.GetInt ("music", 1) == 1;
	}

	public void changeMusic () {
		PlayerPrefs.SetInt ("music", getMusic () ? 0 : 1);
	}

	public void setTurnMode (eInputMode pValue) {
		PlayerPrefs.SetInt ("turnMode", (int) pValue);
	}

	public void setAccelerationMode (eInputMode pValue) {
		PlayerPrefs.SetInt ("accelerateMode", (int) pValue);
	}

	public sInputMode getInputMode () {
		sInputMode mode;
		// Unset modes default to accelerometer turning and touch-area acceleration.
		mode.turnMode = (eInputMode) PlayerPrefs.GetInt ("turnMode", (int) eInputMode.turnAccelerometer);
		mode.accelerateMode = (eInputMode) PlayerPrefs.GetInt ("accelerateMode", (int) eInputMode.accelerateTouchArea);
		return mode;
	}

	// The full version is offered while neither ads are removed nor everything is unlocked.
	public bool getShowFullVersion () {
		// Both tickets are made when the store is built, so these lookups find them.
		return !Store.Instance.FindTicket ("removeads").IsBought () && !Store.Instance.FindTicket ("unlockall").IsBought ();
	}
}
