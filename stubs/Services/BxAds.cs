// Stand-in for the phone's ad, sharing and games services, which are not rebuilt here: every ad is
// shown and closed at once, and each request writes a line saying what was asked.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IBXListener
{
	void onAdLoadClosed ();
	void onAdWinClosed ();
	void onAdLoseClosed ();
	void onAdExitClosed ();
}

public class BxAds
{
	private static readonly BxAds _instance = new BxAds ();
	private readonly List<IBXListener> _listeners = new List<IBXListener> ();
	private Action<bool> _promptAnswer;

	public static BxAds GetInstance ()
	{
		return _instance;
	}

	public void AddListener (IBXListener pListener)
	{
		_listeners.Add (pListener);
	}

	public void RemoveListener (IBXListener pListener)
	{
		_listeners.Remove (pListener);
	}

	public void OnWin ()
	{
		Console.WriteLine ("ad: win ad shown and closed");
		Array.ForEach (_listeners.ToArray (), l => l.onAdWinClosed ());
	}

	public void OnLose ()
	{
		Console.WriteLine ("ad: lose ad shown and closed");
		Array.ForEach (_listeners.ToArray (), l => l.onAdLoseClosed ());
	}

	public void OnExitGame ()
	{
		Console.WriteLine ("ad: exit ad shown and closed");
		Array.ForEach (_listeners.ToArray (), l => l.onAdExitClosed ());
	}

	public bool ShowRate ()
	{
		return true;
	}

	// The service's remote properties: the stand-in has none.
	public string GetStringProperty (string pKey, string pDefault)
	{
		return pDefault;
	}

	public void OnRate (string pUrl)
	{
		Application.OpenURL (pUrl);
	}

	public void OnShare (string pText)
	{
		Console.WriteLine ("share: " + pText);
	}

	public void ShowGooglePlus ()
	{
		Console.WriteLine ("games service: button shown");
	}

	public void HideGooglePlus ()
	{
		Console.WriteLine ("games service: button hidden");
	}

	public void GPGLogin ()
	{
		Console.WriteLine ("games service: sign-in tried, not completed");
	}

	public void Prompt (string pTitle, string pMessage, Action<bool> pAnswer)
	{
		Console.WriteLine ("prompt: " + pTitle + ": " + pMessage);
		_promptAnswer = pAnswer;
	}

	// The player's answer to the open prompt; false when no prompt is open.
	public bool answer (bool pValue)
	{
		Action<bool> answer = _promptAnswer;
		_promptAnswer = null;
		if (answer != null) {
			answer (pValue);
		}
		return answer != null;
	}
}

public class LeaderBoard : MonoBehaviour
{
	public void showLeaderBoard ()
	{
		Console.WriteLine ("games service: leaderboard asked for");
	}
}
