/*
 * Holds coins, two unlock tickets, a ticket per bike and one per bike and part, in one shared
 * instance loaded from PlayerPrefs on first use and written back by Save. Coin purchases check the
 * stock, spend, change a ticket and save at once. In-app products go through Billing: only a paid
 * answer runs the delivery, saves and raises the caller's Success handler. Restoring unlocks each
 * product Billing returns, saves and raises restoreTransactionSucceded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Market {

	/// <summary>
	/// The game's store: coins, the bikes and upgrades bought with them, and the in-app purchases made
	/// through the app store's billing. Its state is kept in PlayerPrefs.
	/// </summary>
	public class Store {

		private static Store _instance;

		// Bike prices in the screens' order; the first bike is owned from the start.
		private static readonly float[] _carPrices = { 0, 15000, 30000, 50000, 80000, 120000, 180000 };
		/// <summary>
		/// These are indexed by current level to give the next level's price: 0 costs 5000, 1 costs
		/// 10000, 2 costs 20000. Level 3 also maps to 20000, but buyCarUpgrade refuses it.
		/// </summary>
		private static readonly float[] _upgradePrices = { 5000, 10000, 20000 };
		/// <summary>
		/// CarPart indexes level arrays up to this, so each needs four values.
		/// </summary>
		public const int MAX_UPGRADE_LEVEL = 3;

		private Coin _coin = new Coin ();
		private Dictionary<string, Ticket> _tickets = new Dictionary<string, Ticket> ();
		private List<TicketCar> _carTickets = new List<TicketCar> ();
		private List<TicketCarUpgrade> _upgradeTickets = new List<TicketCarUpgrade> ();

		public event Action restoreTransactionSucceded;

		public static Store Instance {
			get {
				if (_instance == null) {
					_instance = new Store ();
				}
				return _instance;
			}
		}

		private Store () {
			_coin.Stock = PlayerPrefs.GetFloat ("coins", 0);
			foreach (string id in new string[] { "removeads", "unlockall" }) {
				_tickets[id] = new Ticket { Id = id, Bought = PlayerPrefs.GetInt ("ticket" + id, 0) == 1 };
			}
			foreach (ePlayerCarType car in Enum.GetValues (typeof(ePlayerCarType))) {
				// When unset, the first bike counts as owned; keys are "car" plus the enum name.
				_carTickets.Add (new TicketCar { CarType = car, getPrice = _carPrices[(int) car], Quantity = PlayerPrefs.GetInt ("car" + car, car == ePlayerCarType.CarXV750 ? 1 : 0) });
				foreach (eUpgradeType upgrade in Enum.GetValues (typeof(eUpgradeType))) {
					// Keys join both names, as in "upgradeCarVespaBrake".
					_upgradeTickets.Add (new TicketCarUpgrade { CarType = car, UpgradeType = upgrade, upgradeLevel = PlayerPrefs.GetInt ("upgrade" + car + upgrade, 0) });
				}
			}
		}

		public Coin FindCoin () {
			return _coin;
		}

		public Ticket FindTicket (string pId) {
			return _tickets[pId];
		}

		public TicketCar FindCarTicket (ePlayerCarType pCar) {
			// A direct index works because tickets were added in enum order.
			return _carTickets[(int) pCar];
		}

		public TicketCarUpgrade FindUpgradeTicket (ePlayerCarType pCar, eUpgradeType pUpgrade) {
			return _upgradeTickets.Find (t => t.CarType == pCar && t.UpgradeType == pUpgrade);
		}

		public static float upgradePrice (int pLevel) {
			return _upgradePrices[Math.Min (pLevel, MAX_UPGRADE_LEVEL - 1)];
		}

		public void Give (Coin pItem, float pAmount) {
			pItem.Stock += pAmount;
		}

		public void Save () {
			PlayerPrefs.SetFloat ("coins", _coin.Stock);
			foreach (Ticket ticket in _tickets.Values) {
				PlayerPrefs.SetInt ("ticket" + ticket.Id, ticket.Bought ? 1 : 0);
			}
			foreach (TicketCar ticket in _carTickets) {
				PlayerPrefs.SetInt ("car" + ticket.CarType, ticket.Quantity);
			}
			foreach (TicketCarUpgrade ticket in _upgradeTickets) {
				PlayerPrefs.SetInt ("upgrade" + ticket.CarType + ticket.UpgradeType, ticket.upgradeLevel);
			}
		}

		public void buyCar (TicketCar pTicket) {
			// With 20000 coins a 15000 bike leaves 5000 and is owned; too few coins change nothing
			// and report nothing.
			if (_coin.Stock >= pTicket.getPrice) {
				_coin.Stock -= pTicket.getPrice;
				pTicket.Quantity = 1;
				Save ();
			}
		}

		public void buyCarUpgrade (TicketCarUpgrade pTicket) {
			// At level 2 with 25000 coins: pay 20000 and reach level 3, after which the level
			// check refuses.
			if (_coin.Stock >= pTicket.actualPrice && pTicket.upgradeLevel < MAX_UPGRADE_LEVEL) {
				_coin.Stock -= pTicket.actualPrice;
				pTicket.upgradeLevel++;
				Save ();
			}
		}

		public void buyRemoveAds (Action<ITransaction> pHandler) {
			purchase ("removeads", pHandler, () => unlock ("removeads"));
		}

		public void BuyUnlockAll (Action<ITransaction> pHandler) {
			purchase ("unlockall", pHandler, () => unlock ("unlockall"));
		}

		public void BuyCoins (string pId, float pAmount, Action<ITransaction> pHandler) {
			// pId names the billing product; pAmount is the coins given when paid.
			purchase (pId, pHandler, () => Give (_coin, pAmount));
		}

		public void restoreTransactions () {
			// Each returned id must be a key of _tickets, or unlock throws KeyNotFoundException.
			foreach (string id in Billing.Instance.restore ()) {
				unlock (id);
			}
			Save ();
			// Raised even when nothing was restored.
			if (restoreTransactionSucceded != null) {
				restoreTransactionSucceded ();
			}
		}

		// Only a purchase that billing answers as paid is delivered, saved and reported.
		private void purchase (string pProductId, Action<ITransaction> pHandler, Action pDeliver) {
			// On an unpaid answer nothing is delivered or saved, and the handler is never called.
			Transaction transaction = new Transaction ();
			transaction.Success += pHandler;
			if (Billing.Instance.purchase (pProductId)) {
				pDeliver ();
				Save ();
				transaction.raiseSuccess ();
			}
		}

		// Unlock all also removes the ads and owns every bike.
		private void unlock (string pId) {
			_tickets[pId].Bought = true;
			if (pId == "unlockall") {
				_tickets["removeads"].Bought = true;
				// Marks every bike owned, the first included.
				_carTickets.ForEach (t => t.Quantity = 1);
			}
		}
	}

	public class Coin {
		public float Stock;
	}

	public class Ticket {
		public string Id;
		public bool Bought;

		public bool IsBought () {
			return Bought;
		}
	}

	public class TicketCar {
		public ePlayerCarType CarType;
		public int Quantity;
		public float getPrice { get; set; }
	}

	public class TicketCarUpgrade {
		public ePlayerCarType CarType;
		public eUpgradeType UpgradeType;
		public int upgradeLevel;

		// The price of the next level.
		public float actualPrice {
			get { return Store.upgradePrice (upgradeLevel); }
		}
	}

	public interface ITransaction {
		event Action<ITransaction> Success;
	}

	public class Transaction : ITransaction {
		public event Action<ITransaction> Success;

		public void raiseSuccess () {
			if (Success != null) {
				Success (this);
			}
		}
	}
}
