using UnityEngine;

//Class: ButtonFowardText
//Description : Ensures that the button will be placed with a Gui texture spot and controls its interation</summary>
[System.Serializable]
[RequireComponent(typeof(GUITexture))]

public class ButtonFowardText : MonoBehaviour {
	//VARIABLLES
	private GUITexture gui; // the texture
	private Vector2 centerTextureOffset; // the texture for the offset of the pivot of the texture
	
    private int lastFingerId = -1;
	
	public ButtonFowardText (){}
	
    public virtual void Awake  () {
		gui = (GUITexture)GetComponent("GUITexture");
    }
	
	public virtual void Update () {
		int i=0;
		if(Input.touchCount != 0)
        {
			for(i=0; i<Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (gui.HitTest( touch.position ) ) {

        	    	if (touch.phase == TouchPhase.Began) {
						lastFingerId = touch.fingerId;
						// The text advances on touch-down, once per new press on the button.
						GUIManager.Instance.FowardText();
            		}

        	    	if (touch.phase == TouchPhase.Stationary && lastFingerId == touch.fingerId) {
						gui.color = Color.yellow;
            		}

          	    	if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					if(lastFingerId == touch.fingerId) {
						gui.color = Color.gray;
						lastFingerId = -1;
       	     		}
				}
				else {
					// A finger that drifts off the button stops being tracked, so lifting it later
					// does nothing.
					if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
					if(lastFingerId == touch.fingerId) {
						gui.color = Color.gray;
						lastFingerId = -1;
					}

					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					if(lastFingerId == touch.fingerId) {
						gui.color = Color.gray;
						lastFingerId = -1;
					}
				}
			}
		}
		
	}
	
	// < summary > 
	// Function: Reset
	// Description: This function resets the  FingerID and resets its color
	// </ summary >  
		
	public virtual void Reset () {
		lastFingerId = -1;
		gui.color = Color.gray;
	}

}
