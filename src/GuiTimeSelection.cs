/*
 * Stores day or night in the configuration and starts the matching race scene, or first sends the
 * player to input selection if that screen hasn't been shown yet. Back and Escape go to mode
 * selection; taps are handled when touches end, through a GUI camera ray limited to Layer.
 */
using UnityEngine;

public class GuiTimeSelection : MonoBehaviour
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
				Ray ray = c.ScreenPointToRay (position);
				
				RaycastHit hitInfo = new RaycastHit ();
				bool hit = Physics.Raycast (ray, out hitInfo, 10f, Layer);
				
				if (hit) {
					GameObject GO = hitInfo.transform.gameObject;
					switch (GO.name) {
					
					case "btn_day":
						Configuration.Instance.setNightMode (false); 
						// Until the input selection flag is set, both day and night go to
						// SceneInputSelection; the mode is stored before either branch, so it is
						// already set whichever scene loads.
						if (Configuration.Instance.getInputSelectionShowed ()) {
							Application.LoadLevel ("SceneInGame");
						} else {
							Application.LoadLevel ("SceneInputSelection");
						}
						break;
					case "btn_night":
						Configuration.Instance.setNightMode (true); 
						if (Configuration.Instance.getInputSelectionShowed ()) {
							Application.LoadLevel ("SceneInGameNight");
						} else {
							Application.LoadLevel ("SceneInputSelection");
						}
						break;
					case "btn_back":
						Application.LoadLevel ("SceneModeSelection");
						break;						
					}
					
				}
			}
		}
		
	}
	private void leerTouch ()
	{
		
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.LoadLevel ("SceneModeSelection");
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
