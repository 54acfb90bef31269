using UnityEngine;

/**
 * @brief	Class used for display FPS. Mostly used for optimization and debugging.
 */
public class WbFpsDisplay : MonoBehaviour 
{
	public bool showFpsCounter = false;
	// Update is called once per frame
	public void Update () 
	{
		if (Input.GetKeyUp(KeyCode.F1))
			showFpsCounter = !showFpsCounter;	
	}
	
	public void OnGUI () 
	{
		if(showFpsCounter == true)
			GUI.Label(new Rect(Screen.width - 150, 20.0f , 200, 20), 1.0f/Time.smoothDeltaTime + " fps [F1: on/off]");
	}
}
