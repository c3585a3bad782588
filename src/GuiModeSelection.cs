/*
 * Lets the player pick one of three game modes, stores it in the configuration and moves on to
 * time selection; back and Escape return to driver selection. Taps are handled when a touch ends,
 * through a ray from the GUI camera limited to Layer.
 */
using UnityEngine;


public class GuiModeSelection : MonoBehaviour
{

	[SerializeField]
	LayerMask
		Layer;
		
	private void Start ()
	{
	transform.localScale= new Vector3(Configuration.Instance.getScaleXFactor(),Configuration.Instance.getScaleYFactor(),1f);
	}
	
	private void Update ()
	{
		leerTouch ();
	}

	private	void OnPointerDown (Vector3 position)
	{
		
		foreach (Camera c in Camera.allCameras) {
			if (c.name == "GUI Camera") {
				// All three mode buttons lead to the same scene; only the mode stored differs.
				string levelName = "SceneTimeSelection";
				Ray ray = c.ScreenPointToRay (position);
				
				RaycastHit hitInfo = new RaycastHit ();
				bool hit = Physics.Raycast (ray, out hitInfo, 10f, Layer);
				
				if (hit) {
					GameObject GO = hitInfo.transform.gameObject;
					// Hits on other objects match no case and do nothing.
					switch (GO.name) {
					
					case "btn_oneway":
						Configuration.Instance.setGameMode(eGameMode.OneWay);
						Application.LoadLevel (levelName);
						break;
					case "btn_twoway":
						Configuration.Instance.setGameMode(eGameMode.TwoWay);
						Application.LoadLevel (levelName);
						break;
					case "btn_race":
						Configuration.Instance.setGameMode(eGameMode.Race);
						Application.LoadLevel (levelName);
						break;
				
					case "btn_back":
						Application.LoadLevel ("SceneConductorSelection");
						break;						
					}
					
				}
			}
		}
		
	}
	private void leerTouch ()
	{
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel ("SceneConductorSelection");
		}
		
		if (Input.touches != null) {
			foreach (Touch t in Input.touches) {
				Vector3 positionTouch = Vector3.zero;
				
				positionTouch.x = t.position.x;
				positionTouch.y = t.position.y;
				
				if (t.phase == TouchPhase.Ended) {
					
					OnPointerDown (positionTouch);
					
				}
			}
		}
	}
}
