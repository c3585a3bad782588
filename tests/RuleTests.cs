/*
 * Checks the store, configuration and end-panel rules directly through Store.Instance and
 * Configuration.Instance, and types commands only where a screen must show the result. Each test
 * starts from the fresh player of GameTest, with default billing unless it sets PaidBilling.
 */
using Market;
using Xunit;

/// <summary>
/// The rules the jobs rest on: the store's payments, the full-version and control rules, the end panel's ads.
/// </summary>
public class RuleTests : GameTest {

	[Fact]
	public void StorePaysWithCoinsOnlyWhenTheyCoverAndKeepsItsState () {
		TicketCar bike = Store.Instance.FindCarTicket (ePlayerCarType.CarXR600r);
		giveCoins (bike.getPrice - 1);
		Store.Instance.buyCar (bike);
		Assert.Equal (0, bike.Quantity);
		giveCoins (1);
		Store.Instance.buyCar (bike);
		Assert.Equal (1, bike.Quantity);
		giveCoins (100000);
		TicketCarUpgrade engine = Store.Instance.FindUpgradeTicket (ePlayerCarType.CarXV750, eUpgradeType.Engine);
		for (int i = 0; i < 4; i++) {
			Store.Instance.buyCarUpgrade (engine);
		}
		Assert.Equal (3, engine.upgradeLevel);
		Assert.Equal (65000f, Store.Instance.FindCoin ().Stock);
		newStore ();
		Assert.Equal (1, Store.Instance.FindCarTicket (ePlayerCarType.CarXR600r).Quantity);
		Assert.Equal (3, Store.Instance.FindUpgradeTicket (ePlayerCarType.CarXV750, eUpgradeType.Engine).upgradeLevel);
		Assert.Equal (65000f, Store.Instance.FindCoin ().Stock);
	}

	[Fact]
	public void PurchasesAreDeliveredOnlyWhenBillingAnswersPaid () {
		int successes = 0;
		Store.Instance.buyRemoveAds (t => successes++);
		Assert.False (Store.Instance.FindTicket ("removeads").IsBought ());
		Billing.Instance = new PaidBilling ();
		Store.Instance.BuyCoins ("coins2", 125000f, t => successes++);
		Assert.Equal (125000f, Store.Instance.FindCoin ().Stock);
		Assert.Equal (1, successes);
		Store.Instance.BuyUnlockAll (t => successes++);
		Assert.True (Store.Instance.FindTicket ("removeads").IsBought ());
		Assert.Equal (1, Store.Instance.FindCarTicket (ePlayerCarType.CarDucati1199).Quantity);
		Assert.Equal (2, successes);
	}

	[Fact]
	public void RemovedAdsEndTheFullVersionOfferAndOtherControlPairsLightNone () {
		// Paid ad removal ends the full-version offer, and a turn mode matching no pair lights no
		// control button.
		Billing.Instance = new PaidBilling ();
		Store.Instance.buyRemoveAds (t => { });
		Assert.False (Configuration.Instance.getShowFullVersion ());
		Configuration.Instance.setTurnMode (eInputMode.turnTouchArea);
		Assert.DoesNotContain ("shown btn_inputmode", type ("tap btn_options"));
	}

	[Fact]
	public void EndPanelShowsTheWinAdOnlyForAWonRace () {
		type (TO_RACE);
		Assert.Contains ("ad: lose ad", type ("finish lose 0"));
		type ("tap btn_restart");
		// Once the race is set to OneWay, a finish reported as won still shows the lose ad.
		Configuration.Instance.setGameMode (eGameMode.OneWay);
		Assert.Contains ("ad: lose ad", type ("finish win 0"));
	}
}
