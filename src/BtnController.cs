using UnityEngine;

public class BtnController : MonoBehaviour {

	[SerializeField] private GameObject _btnOn;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void changeSprite(bool pEnabled){
		_btnOn.SetActive (pEnabled);
	}
}
