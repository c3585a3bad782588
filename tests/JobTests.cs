/*
 * Drives the screens by typed commands, starting from the main menu that the GameTest constructor
 * opens, and checks the scene, button, text and shown lines the game writes back. The checks also
 * cover what Configuration, Store, AudioListener and the scene's objects hold afterwards. Each
 * type call captures only what was written while it ran, so a Contains check on one call speaks of
 * that step alone. Where a finger-lift on one object or a bare frame is needed, a test steps the
 * engine with release and Engine.frame. Billing.Instance is swapped to PaidBilling wherever a
 * purchase must succeed.
 */
using Market;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the screens, typed as a person types them.
/// </summary>
public class JobTests : GameTest {

	[Fact]
	public void MainMenuOpensPlayOptionsAndTheLeaderboard () {
		// The three calls run in order: the leaderboard request, the options screen, then back to
		// the menu and on to the bike screen.
		Assert.Contains ("leaderboard asked for", type ("tap btn_leaderboard"));
		Assert.Contains ("scene SceneOptions", type ("tap btn_options"));
		Assert.Contains ("scene SceneCarSelection", type ("tap btn_back", PLAY));
		// Loading the menu directly and running one frame rebuilds it, and once the LeaderBoard
		// object is hidden, its button must be gone from what wait 0 reports.
		Application.LoadLevel ("SceneMainMenu");
		Engine.frame ();
		GameObject.Find ("LeaderBoard").SetActive (false);
		Assert.DoesNotContain ("button btn_leaderboard", type ("wait 0"));
	}

	[Fact]
	public void MainMenuRatesAndShares () {
		Assert.Contains ("open url https://", type ("tap btn_rate"));
		Assert.Contains ("share: ", type ("tap btn_share"));
	}

	[Fact]
	public void MainMenuStartsWithRemoveAdsRateAndOneSignIn () {
		// Sign-in is tried when the game first starts, as _startOutput holds, but coming back from
		// options must not try it again.
		Assert.Contains ("sign-in tried", _startOutput);
		Assert.Contains ("button btn_rate", _startOutput);
		string again = type ("tap btn_options", "tap btn_back");
		Assert.DoesNotContain ("sign-in tried", again);
		Assert.Contains ("button btn_removeads", again);
		// With billing answering paid, tapping btn_removeads drops that button, and it stays gone
		// after the menu is rebuilt.
		Billing.Instance = new PaidBilling ();
		Assert.DoesNotContain ("button btn_removeads", type ("tap btn_removeads"));
		Assert.DoesNotContain ("button btn_removeads", type ("tap btn_options", "tap btn_back"));
	}

	[Fact]
	public void MainMenuBackKeyExitsThroughTheExitAd () {
		// EndsWith fixes the order: the exit ad closes before the quit line, which is the last
		// thing written.
		Assert.EndsWith ("ad: exit ad shown and closed\napplication quits\n", type ("back"));
		Assert.True (Engine.quit);
	}

	[Fact]
	public void CarSelectionBrowsesTheSevenBikes () {
		type (PLAY);
		// After one engine upgrade the bar reads 12/16, the value barNext shows here, so barNext
		// previews the next level.
		Assert.Equal (10f / 16, scaleOf ("bar", "levelSpeed").x, 3);
		Assert.Equal (12f / 16, scaleOf ("barNext", "levelSpeed").x, 3);
		// btn_left on the first bike wraps to the last one, a 180,000 bike not owned and so
		// without a play button, and btn_right there wraps back to the first, owned bike.
		string last = type ("tap btn_left");
		Assert.Contains ("shown CarDucati1199(Clone)", last);
		Assert.Contains ("text LabelCarPrice 180,000", last);
		Assert.DoesNotContain ("button btn_play", last);
		Assert.Equal (16f / 22, scaleOf ("bar", "levelSpeed").x, 3);
		Assert.Equal (2f / 5, scaleOf ("bar", "levelHandling").x, 3);
		string first = type ("tap btn_right");
		Assert.Contains ("shown CarXV750(Clone)", first);
		Assert.Contains ("button btn_play", first);
	}

	[Fact]
	public void CarSelectionStepsColoursAndKeepsThemPerBike () {
		type (PLAY, "tap btn_colorright", "tap btn_colorright", "tap btn_colorright");
		Assert.Equal (2, Configuration.Instance.getPlayerCarColor (ePlayerCarType.CarXV750));
		// Colours are kept per bike: a step left on the second bike reads 0 there, while the first
		// keeps its own, and its shown model still has a blue channel of 1.
		type ("tap btn_right", "tap btn_colorleft", "tap btn_left");
		Assert.Equal (0, Configuration.Instance.getPlayerCarColor (ePlayerCarType.CarXR600r));
		Assert.Equal (1f, GameObject.Find ("CarXV750(Clone)").renderer.material.color.b);
	}

	[Fact]
	public void CarSelectionBuysABikeWhenTheCoinsCoverIt () {
		// 20,000 coins cover the second bike but not the third, so only the second shows btn_buy.
		// The trailing newline keeps btn_buyupgrade lines from matching.
		giveCoins (20000);
		type (PLAY, "tap btn_right");
		Assert.DoesNotContain ("button btn_buy\n", type ("tap btn_right"));
		Assert.Contains ("button btn_buy\n", type ("tap btn_left"));
		// Tapping btn_buy only opens a confirmation, and btn_confirm_no closes it with the coins
		// untouched.
		Assert.Contains ("button btn_confirm_no", type ("tap btn_buy"));
		string closed = type ("tap btn_confirm_no");
		Assert.DoesNotContain ("btn_confirm", closed);
		Assert.Contains ("text LabelMoney 20,000", closed);
		type ("tap btn_buy");
		// Confirming spends 15,000 of the 20,000 coins, and the bought bike gets its play button.
		string bought = type ("tap btn_confirm_yes");
		Assert.Contains ("text LabelMoney 5,000", bought);
		Assert.Contains ("button btn_play", bought);
	}

	[Fact]
	public void CarSelectionUpgradesUpToLevelThree () {
		// 35,000 coins pay for exactly three engine upgrades on the first bike: after the first,
		// the label shows 10,000 for the next, and the money reaches 0 after the third.
		giveCoins (35000);
		type (PLAY, "tap btn_buyupgradeEngine");
		Assert.Contains ("text LabelUpgradeEnginePrice 10,000", type ("tap btn_confirm_yes"));
		Assert.Equal (12f / 16, scaleOf ("bar", "levelSpeed").x, 3);
		type ("tap btn_buyupgradeEngine", "tap btn_confirm_yes", "tap btn_buyupgradeEngine");
		string last = type ("tap btn_confirm_yes");
		// At level three the price label is written empty, no upgrade button is reported and the
		// speed bar is full at scale 1.
		Assert.Contains ("text LabelUpgradeEnginePrice \n", last);
		Assert.Contains ("text LabelMoney 0", last);
		Assert.DoesNotContain ("button btn_buyupgrade", last);
		Assert.Equal (1f, scaleOf ("bar", "levelSpeed").x, 3);
	}

	[Fact]
	public void CarSelectionTurnsPlaysAndGoesBack () {
		// Owning the second bike through its ticket gives it the play button used below.
		Store.Instance.FindCarTicket (ePlayerCarType.CarXR600r).Quantity = 1;
		type (PLAY, "tap btn_right");
		// The bike also turns by itself between reads. Subtracting the second step from the first
		// cancels that turn, as long as it adds the same to both, and leaves only the two drags'
		// share of 40 degrees.
		float before = bikeTurn ();
		type ("drag area_rotation -40");
		float middle = bikeTurn ();
		type ("drag area_rotation 40");
		float after = bikeTurn ();
		Assert.Equal (40f, (middle - before) - (after - middle), 1);
		type ("wait 30");
		Assert.True (bikeTurn () > after);
		// A finger lifting on btn_play starts a fade: one frame later the white panel is partly
		// opaque, and the scene change comes only with the following wait.
		release ("btn_play");
		Engine.frame ();
		Assert.True (GameObject.Find ("Panel_Blanco").renderer.material.color.a > 0);
		Assert.Contains ("scene SceneConductorSelection", type ("wait 0"));
		// Index 1 and CarXR600r are the second bike, reached by the one btn_right above.
		Assert.Equal (1, Configuration.Instance.getIndexCarSelect ());
		Assert.Equal (ePlayerCarType.CarXR600r, Configuration.Instance.getPlayerCarType ());
		// Two back presses go from the rider screen to the bike screen and then to the main menu.
		Assert.Contains ("scene SceneMainMenu", type ("back", "back"));
		Assert.Contains ("scene SceneStore", type (PLAY, "tap btn_store"));
	}

	private static float bikeTurn () {
		return GameObject.Find ("CarXR600r(Clone)").transform.rotation.eulerAngles.y;
	}

	[Fact]
	public void ConductorSelectionSeatsEachRiderOnTheBike () {
		// The rider screen shows its white panel on arrival, and switching riders with btn_right
		// must not show it again.
		Assert.Contains ("/Panel_Blanco\n", type (PLAY, PLAY));
		assertSeated ("BikerMale(Clone)");
		type ("tap btn_right");
		Assert.DoesNotContain ("/Panel_Blanco\n", type ("wait 10"));
		assertSeated ("FatMale(Clone)");
		// PLAY keeps FatMale, the rider at index 1 after one btn_right, and moves on to mode
		// selection.
		Assert.Contains ("scene SceneModeSelection", type (PLAY));
		Assert.Equal (ePlayerConductorType.FatMale, Configuration.Instance.getPlayerConductorType ());
		Assert.Equal (1, Configuration.Instance.getIndexConductorSelect ());
		Assert.Contains ("scene SceneConductorSelection", type ("back"));
		Assert.Contains ("scene SceneCarSelection", type ("back"));
	}

	/// <summary>
	/// A rider counts as seated when the bike's transform is its parent and its getManoPoint lies
	/// on the bike's getMancuernaPoint, within 0.001 summed over the three axes.
	/// </summary>
	private static void assertSeated (string pRider) {
		GameObject bike = GameObject.Find ("CarXV750(Clone)");
		GameObject rider = GameObject.Find (pRider);
		Assert.Same (bike.transform, rider.transform.parent);
		Vector3 gap = bike.GetComponent<CarController> ().getMancuernaPoint ().position - rider.GetComponent<AnimatorToRagdoll> ().getManoPoint ();
		Assert.True (System.Math.Abs (gap.x) + System.Math.Abs (gap.y) + System.Math.Abs (gap.z) < 0.001f);
	}

	[Fact]
	public void ConductorSelectionOffersTheFullVersion () {
		// Without the full version the rider screen prompts, and answering yes opens a web
		// address; once BuyUnlockAll is paid, the next visit shows no prompt.
		Assert.Contains ("prompt: ", type (PLAY, PLAY));
		Assert.Contains ("open url https://", type ("answer yes"));
		Billing.Instance = new PaidBilling ();
		Store.Instance.BuyUnlockAll (t => { });
		Assert.DoesNotContain ("prompt: ", type ("back", PLAY));
	}

	[Fact]
	public void ModeSelectionKeepsTheMode () {
		// TwoWay is stored and leads on to time selection, and btn_back and the back key each step
		// one screen back.
		type (PLAY, PLAY, PLAY);
		Assert.Contains ("scene SceneTimeSelection", type ("tap btn_twoway"));
		Assert.Equal (eGameMode.TwoWay, Configuration.Instance.getGameMode ());
		Assert.Contains ("scene SceneModeSelection", type ("tap btn_back"));
		Assert.Contains ("scene SceneConductorSelection", type ("back"));
	}

	[Fact]
	public void TimeSelectionGoesThroughTheControlsTheFirstTimeOnly () {
		// The first night race passes through the control screen before SceneInGameNight. After
		// leaving by the pause menu's btn_mainmenu and stepping back from time selection, a day
		// race goes straight to SceneInGame, since the control screen has been shown.
		Assert.Contains ("scene SceneInputSelection", type (PLAY, PLAY, PLAY, "tap btn_oneway", "tap btn_night"));
		Assert.True (Configuration.Instance.getNightMode ());
		Assert.Contains ("scene SceneInGameNight", type (PLAY));
		Assert.Contains ("scene SceneModeSelection", type ("back", "tap btn_mainmenu", PLAY, PLAY, "tap btn_oneway", "back"));
		Assert.Contains ("scene SceneInGame\n", type ("tap btn_oneway", "tap btn_day"));
		Assert.False (Configuration.Instance.getNightMode ());
	}

	[Fact]
	public void InputSelectionLightsTheChosenPairAndStartsTheRace () {
		// Control pair 1 is lit by default. Choosing pair 3 lights it alone and sets automatic
		// acceleration, and starting the race marks the control screen as shown.
		Assert.Contains ("shown btn_inputmode1/btnOn", type (PLAY, PLAY, PLAY, "tap btn_oneway", "tap btn_day"));
		string chosen = type ("tap btn_inputmode3");
		Assert.Contains ("shown btn_inputmode3/btnOn", chosen);
		Assert.DoesNotContain ("shown btn_inputmode1/btnOn", chosen);
		Assert.Equal (eInputMode.accelerateAutomatic, Configuration.Instance.getInputMode ().accelerateMode);
		Assert.Contains ("scene SceneInGame\n", type (PLAY));
		Assert.True (Configuration.Instance.getInputSelectionShowed ());
	}

	[Fact]
	public void OptionsScreenKeepsSoundMusicAndControls () {
		// Sound off zeroes AudioListener.volume and music off zeroes the MusicSource. After
		// btn_cruz, reopening options shows both off and control pair 2 still lit.
		type ("tap btn_options", "tap btn_sound", "tap btn_music", "tap btn_inputmode2");
		Assert.Equal (0f, AudioListener.volume);
		Assert.Equal (0f, GameObject.Find ("MusicSource").audio.volume);
		Assert.Contains ("scene SceneMainMenu", type ("tap btn_cruz"));
		string kept = type ("tap btn_options");
		Assert.DoesNotContain ("shown btn_sound/btnOn", kept);
		Assert.DoesNotContain ("shown btn_music/btnOn", kept);
		Assert.Contains ("shown btn_inputmode2/btnOn", kept);
		Assert.Contains ("scene SceneMainMenu", type ("back"));
	}

	[Fact]
	public void PauseMenuStopsTimeAndResumesRestartsOrLeaves () {
		// The first back opens the pause menu at timeScale 0, and a second back or btn_resume
		// closes it at timeScale 1. btn_restart shows the lose ad and closes the menu, and
		// btn_mainmenu leads to the bike screen, each with time running again.
		type (TO_RACE);
		Assert.Contains ("button btn_resume", type ("back"));
		Assert.Equal (0f, Time.timeScale);
		Assert.DoesNotContain ("button btn_resume", type ("back"));
		Assert.Equal (1f, Time.timeScale);
		type ("back");
		Assert.DoesNotContain ("button btn_resume", type ("tap btn_resume"));
		type ("back");
		string restarted = type ("tap btn_restart");
		Assert.Contains ("ad: lose ad shown and closed", restarted);
		Assert.DoesNotContain ("button btn_resume", restarted);
		Assert.Equal (1f, Time.timeScale);
		type ("back");
		Assert.Contains ("scene SceneCarSelection", type ("tap btn_mainmenu"));
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void EndPanelSavesTheCoinsAndShowsItsButtonsAfterTheAd () {
		type (TO_RACE);
		// A won race worth 3000 writes the win ad before the end buttons and stores 3000 coins,
		// and a second SavePlayerGameInfo must not add them again.
		string ended = type ("finish win 3000");
		Assert.Contains ("ad: win ad shown and closed", ended);
		Assert.Contains ("button btn_restart", ended);
		Assert.Equal (3000f, Store.Instance.FindCoin ().Stock);
		GameObject.Find ("Game").GetComponent<Game> ().SavePlayerGameInfo ();
		Assert.Equal (3000f, Store.Instance.FindCoin ().Stock);
		// A finger already down when the panel opened lifts without pressing.
		release ("btn_restart");
		// After that stray lift the buttons are still reported, while a real tap on btn_restart
		// closes the panel.
		Assert.Contains ("button btn_restart", type ("wait 0"));
		Assert.DoesNotContain ("button btn_restart", type ("tap btn_restart"));
		type ("finish lose 0");
		Assert.Contains ("scene SceneCarSelection", type ("tap btn_mainmenu"));
	}

	[Fact]
	public void StoreAsksBillingAndFollowsTheTickets () {
		// With the default billing the store asks for each purchase and delivers nothing: the
		// EndsWith shows every button still listed and the 1,000 coins untouched.
		giveCoins (1000);
		Assert.Contains ("text LabelMoney 1,000", type (PLAY, "tap btn_store"));
		string unpaid = type ("tap btn_buy1", "tap btn_remove_ads", "tap btn_unlock_all");
		Assert.Contains ("billing: purchase of unlockall asked, unpaid", unpaid);
		Assert.EndsWith ("button btn_remove_ads\nbutton btn_unlock_all\nbutton btn_fullVersion\nbutton btn_back\ntext LabelMoney 1,000\n", unpaid);
		Assert.Contains ("open url https://", type ("tap btn_fullVersion"));
		// With unlockall among the restored ids, restoring hides both the remove-ads and the
		// unlock-all buttons by the next wait 0.
		PaidBilling billing = new PaidBilling ();
		billing.restored.Add ("unlockall");
		Billing.Instance = billing;
		Store.Instance.restoreTransactions ();
		string restored = type ("wait 0");
		Assert.DoesNotContain ("button btn_remove_ads", restored);
		Assert.DoesNotContain ("button btn_unlock_all", restored);
		Assert.Contains ("scene SceneCarSelection", type ("back"));
		// A second restore runs after leaving the store, and the test passes only if it raises
		// nothing.
		Store.Instance.restoreTransactions ();
	}

	[Fact]
	public void ScreensScaleToTheScreenSize () {
		// Against the 800x480 the screens are laid out for, 1280/800 gives 1.6 across and 720/480
		// gives 1.5 down, and the bike screen's GUI gets the same scale.
		start ("1280x720");
		Assert.Equal (1.6f, GameObject.Find ("Background").transform.localScale.x, 3);
		Assert.Equal (1.5f, GameObject.Find ("GuiMainMenu").transform.localScale.y, 3);
		Assert.Contains ("scene SceneCarSelection", type (PLAY));
		Assert.Equal (1.6f, GameObject.Find ("GuiCarSelection").transform.localScale.x, 3);
	}
}
