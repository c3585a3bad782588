using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Market;
using UnityEngine;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh player, starts the game at its main menu and types commands to it.
/// </summary>
public abstract class GameTest {

	protected const string PLAY = "tap btn_play";
	// From the main menu through the bike, rider, race mode, day and controls to a race.
	protected static readonly string[] TO_RACE = { PLAY, PLAY, PLAY, "tap btn_race", "tap btn_day", PLAY };

	protected readonly string _startOutput;

	protected GameTest () {
		PlayerPrefs.DeleteAll ();
		newStore ();
		Billing.Instance = new Billing ();
		AudioListener.volume = 1;
		_startOutput = start ();
	}

	// The store as it is made anew, from what PlayerPrefs keep.
	protected static void newStore () {
		typeof(Store).GetField ("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
	}

	protected static string start (params string[] pArgs) {
		return output (() => Program.start (pArgs));
	}

	// What the game wrote while these commands ran.
	protected static string type (params string[] pLines) {
		return output (() => Array.ForEach (pLines, Program.command));
	}

	private static string output (Action pAction) {
		StringWriter writer = new StringWriter ();
		Console.SetOut (writer);
		pAction ();
		return writer.ToString ().Replace ("\r", "");
	}

	protected static void giveCoins (float pCoins) {
		Store.Instance.Give (Store.Instance.FindCoin (), pCoins);
	}

	// One frame in which a finger lifts from this object, at 800x480.
	protected static void release (string pName) {
		Vector3 center = GameObject.Find (pName).transform.position;
		Engine.setInput (new Touch[] { new Touch { position = new Vector2 (center.x + 400, center.y + 240), phase = TouchPhase.Ended } });
		Engine.frame ();
	}

	protected static Vector3 scaleOf (string pName, string pParent) {
		foreach (GameObject o in Engine.objects) {
			if (o.name == pName && o.transform.parent != null && o.transform.parent.name == pParent) {
				return o.transform.localScale;
			}
		}
		return Vector3.zero;
	}
}

// Billing that answers paid: set by the tests alone.
public class PaidBilling : Billing {

	public List<string> restored = new List<string> ();

	public override bool purchase (string pProductId) {
		return true;
	}

	public override List<string> restore () {
		return restored;
	}
}
