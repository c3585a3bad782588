using UnityEngine;

/// <summary>
/// A bar filled to a level, with a second bar behind it filled to the next level.
/// </summary>
public class LevelBar : MonoBehaviour {

	[SerializeField] private Transform _bar;
	[SerializeField] private Transform _barNext;

	public void setLevel (float pLevel, float pMax, float pNext) {
		_bar.localScale = new Vector3 (pLevel / pMax, 1, 1);
		_barNext.localScale = new Vector3 (pNext / pMax, 1, 1);
	}
}
