using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bike and rider prefabs, each list in the order of its type.
/// </summary>
public class PrefabsList : MonoBehaviour {

	[SerializeField] private List<GameObject> _playerCars;
	[SerializeField] private List<GameObject> _playerConductors;

	public GameObject getPlayerCar (ePlayerCarType pCar) {
		return _playerCars[(int) pCar];
	}

	public GameObject getPlayerConductor (ePlayerConductorType pConductor) {
		return _playerConductors[(int) pConductor];
	}
}
