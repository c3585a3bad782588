using Market;
using UnityEngine;

/// <summary>
/// The race's state: running, paused with the pause menu open, or ended with the end-of-race panel,
/// and the coins the race earned.
/// </summary>
public class Game : MonoBehaviour {

	[SerializeField] private GameObject _guiInGameOptionsPrefab;
	[SerializeField] private GameObject _guiEndGamePrefab;

	private eGameState _gameState;
	private GameObject _pauseMenu;
	private bool _playerWinRace;
	private float _coinsEarned;

	public eGameMode GameMode {
		get { return Configuration.Instance.getGameMode (); }
	}

	void Start () {
		setGameState (eGameState.begin);
	}

	// The key press that closes the pause menu does not open it again: the menu goes at the end of the frame.
	void Update () {
		if (_gameState == eGameState.begin && _pauseMenu == null && Input.GetKeyDown (KeyCode.Escape)) {
			setGameState (eGameState.pause);
		}
	}

	public void setGameState (eGameState pState) {
		_gameState = pState;
		if (pState == eGameState.begin) {
			Time.timeScale = 1;
		} else if (pState == eGameState.pause) {
			Time.timeScale = 0;
			_pauseMenu = (GameObject) Instantiate (_guiInGameOptionsPrefab);
		}
	}

	// Called by the race when it ends.
	public void finishRace (bool pPlayerWin, float pCoins) {
		_playerWinRace = pPlayerWin;
		_coinsEarned += pCoins;
		setGameState (eGameState.end);
		Instantiate (_guiEndGamePrefab);
	}

	public bool getPlayerWinRace () {
		return _playerWinRace;
	}

	// Gives the coins earned and not given yet.
	public void SavePlayerGameInfo () {
		Store.Instance.Give (Store.Instance.FindCoin (), _coinsEarned);
		_coinsEarned = 0;
		Store.Instance.Save ();
	}

	// Starts the race over by loading its scene again.
	public void init () {
		Configuration.Instance.loadIngame ();
	}

	public void setMusic (bool pValue) {
		GameObject.Find ("MusicSource").audio.volume = pValue ? 1f : 0f;
	}
}
