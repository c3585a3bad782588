using Market;
using UnityEngine;

/// <summary>
/// A bike: its type, colours, handlebar and the three parts that upgrades improve.
/// </summary>
public class CarController : MonoBehaviour {

	[SerializeField] private ePlayerCarType _carType;
	[SerializeField] private float _wheelRadius;
	[SerializeField] private Transform _mancuernaPoint;
	[SerializeField] private Color[] _colors;

	/** VALUES PER UPGRADE LEVEL, 0 TO 3 **/
	[SerializeField] private float[] _engineLevels;
	[SerializeField] private float[] _brakeLevels;
	[SerializeField] private float[] _handlingLevels;

	public CarPart engine;
	public CarPart breakSystem;
	public CarPart handling;

	void Start () {
		setPlayerColor (Configuration.Instance.getPlayerCarColor (_carType));
	}

	public ePlayerCarType getCarType () {
		return _carType;
	}

	public float getWheelRadius () {
		return _wheelRadius;
	}

	public Transform getMancuernaPoint () {
		return _mancuernaPoint;
	}

	public bool setPlayerColor (int pColor) {
		if (pColor < 0 || pColor >= _colors.Length) {
			return false;
		}
		gameObject.renderer.material.color = _colors[pColor];
		return true;
	}

	public void loadUpgrades () {
		engine = new CarPart (_engineLevels, Store.Instance.FindUpgradeTicket (_carType, eUpgradeType.Engine).upgradeLevel);
		breakSystem = new CarPart (_brakeLevels, Store.Instance.FindUpgradeTicket (_carType, eUpgradeType.Brake).upgradeLevel);
		handling = new CarPart (_handlingLevels, Store.Instance.FindUpgradeTicket (_carType, eUpgradeType.Handling).upgradeLevel);
	}
}

/// <summary>
/// A part of a bike: its value at its upgrade level, at the last level, and at the next one.
/// </summary>
public class CarPart {

	private float[] _levels;
	private int _level;

	public CarPart (float[] pLevels, int pLevel) {
		_levels = pLevels;
		_level = pLevel;
	}

	public float getLevel () {
		return _levels[_level];
	}

	public float getMaxLevel () {
		return _levels[Store.MAX_UPGRADE_LEVEL];
	}

	public float getNextLevel () {
		return _levels[System.Math.Min (_level + 1, Store.MAX_UPGRADE_LEVEL)];
	}
}
