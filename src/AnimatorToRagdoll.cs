using UnityEngine;

/// <summary>
/// A rider: sits in the pose for a bike and holds its handlebar with its hand.
/// </summary>
public class AnimatorToRagdoll : MonoBehaviour {

	[SerializeField] private Transform _manoPoint;

	private ePlayerCarType _sitDownCar;

	public void setSitDown (ePlayerCarType pCar) {
		_sitDownCar = pCar;
	}

	public Vector3 getManoPoint () {
		return _manoPoint.position;
	}
}
