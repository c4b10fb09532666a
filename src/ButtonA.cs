using UnityEngine;

//Class: ButtonA
//Description : Ensures that the button will be placed with a Gui texture spot and controls its interation</summary>
[System.Serializable]
[RequireComponent(typeof(GUITexture))]

public class ButtonA : MonoBehaviour {
	//VARIABLLES
	private GUITexture gui; // the texture
	private Vector2 centerTextureOffset; // the texture for the offset of the pivot of the texture
	
    private int lastFingerId = -1;
	
	public ButtonA (){}
	
    public virtual void Awake  () {
		gui = (GUITexture)GetComponent("GUITexture");
    }
	
    public virtual void Start () {
    }
	
	// < summary > 
	// Function: ManagerPlacement
	// Description: This function moves the button with the given height and width offset so that the pixels match with the manager's on-screen placement and height
	// </ summary >
	// <param name="size">the given size</param> size
	// <param name="x">the width target for the button</param> x
	// <param name="y">the height target for the button</param> y
	
	public virtual void  ManagerPlacement  ( float  size ,   float  x  ,   float  y  ) {
		/* SET PIXELINSET PROPERTY */
		float pixelSize = size;
		Rect rect=gui.pixelInset;
		rect.width = pixelSize;		
		gui.pixelInset=rect;
		
		pixelSize = size;
		rect = gui.pixelInset;
		rect.height = pixelSize;		
		
		gui.pixelInset=rect;
		
		// The offset is taken after width and height are set, so it reflects the new size.
		centerTextureOffset.x = gui.pixelInset.width*0.5f;
		centerTextureOffset.y = gui.pixelInset.height*0.5f;
		
		float widthTarget = x;
		rect=gui.pixelInset;
		rect.x = widthTarget;
		gui.pixelInset=rect;
		
		float heightTarget = y;
		rect = gui.pixelInset;
		rect.y = heightTarget;		
		gui.pixelInset=rect;
		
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
						gui.color = Color.green;
						// The attack fires when the touch begins. Holding still with the same
						// finger then calls Charge every frame until release.
						MIRODEX_Controller.Instance.Attack();
            		}

        	    	if (touch.phase == TouchPhase.Stationary && lastFingerId == touch.fingerId) {
						gui.color = Color.red;
						MIRODEX_Controller.Instance.buttonA = true;
						MIRODEX_Controller.Instance.Charge();
            		}

          	    	// Only the finger that started the press can end the charge.
          	    	if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					if(lastFingerId == touch.fingerId) {
						gui.color = Color.gray;
						lastFingerId = -1;
						MIRODEX_Controller.Instance.buttonA = false;
						MIRODEX_Controller.Instance.ReleaseCharge();
       	     		}
				}
				else {
					// Sliding off the button, or holding outside it, cancels the charge just as a
					// lift does, so ReleaseCharge runs when the finger leaves.
					if (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
					if(lastFingerId == touch.fingerId) {
						gui.color = Color.gray;
						lastFingerId = -1;
						MIRODEX_Controller.Instance.buttonA = false;
						MIRODEX_Controller.Instance.ReleaseCharge();
					}

					if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
					if(lastFingerId == touch.fingerId) {
						gui.color = Color.gray;
						lastFingerId = -1;
						MIRODEX_Controller.Instance.buttonA = false;
						MIRODEX_Controller.Instance.ReleaseCharge();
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
