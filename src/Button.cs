using UnityEngine;

//Class: Button
//Description : Ensures that the button will be placed with a Gui texture spot and controls its interation</summary>
[System.Serializable]
[RequireComponent(typeof(GUITexture))]

public class Button : MonoBehaviour {
	//VARIABLLES
	public float widthPlacement;
	public float heightPlacement;
	
	private GUITexture gui; // the texture
	/// <summary>
	/// This is half the texture size, used to centre the texture on its placement point.
	/// </summary>
	private Vector2 centerTextureOffset; // the texture for the offset of the pivot of the texture
	
    private int lastFingerId = -1;
	
	/// <summary>
	/// The defaults place the button's centre at 80% of the screen width and 15% of the screen
	/// height.
	/// </summary>
	public Button (){
		//background's placement 
		widthPlacement = .8f;
		heightPlacement = .15f;
		
	}
	
    public virtual void Start () {
		gui = (GUITexture)GetComponent("GUITexture");
		
		// This must be computed before InitialPlacement, which subtracts it.
		centerTextureOffset.x = gui.pixelInset.width*0.5f;
		centerTextureOffset.y = gui.pixelInset.height*0.5f;
		
		InitialPlacement();
    }
	
	public virtual void Update () {
		int i=0;
		Touch touch;
		if(Input.touchCount != 0)
        {
			for(i=0; i<Input.touchCount; i++)
			{
				touch = Input.GetTouch(i);

        	    // An attack fires once per new touch that lands on the button.
        	    if (touch.phase == TouchPhase.Began)
				if (gui.HitTest( touch.position ) ) {
					lastFingerId = touch.fingerId;
					gui.color = Color.green;
					MIRODEX_Controller.Instance.Attack();
            	}

        	    if (touch.phase == TouchPhase.Stationary)
				if (gui.HitTest( touch.position ) && lastFingerId == touch.fingerId) {
					gui.color = Color.red;
            	}

          	    // Any touch that ends resets the button, even one that is not on it and even from
          	    // a different finger.
          	    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					Reset();
       	     	}
			}
		}
		
	}
	
	// < summary > 
	// Function: Reset
	// Description: This function resets the  FingerID and resets its color
	// </ summary >  
		
	public virtual void Reset(){
		lastFingerId = -1;
		gui.color = Color.gray;
	}
	
	// < summary > 
	// Function: InitialPlacement
	// Description: This function moves the button with the defind height and width offset so that the pixels match with the screen width and height
	// </ summary > 
	
	public virtual void InitialPlacement()
	{
		/* SET PIXELINSET PROPERTY */
		float widthTarget = Screen.width*widthPlacement-centerTextureOffset.x;
		Rect rect=gui.pixelInset;
		rect.x = widthTarget;
		gui.pixelInset=rect;
		
		float heightTarget = Screen.height*heightPlacement-centerTextureOffset.y;
		rect = gui.pixelInset;
		rect.y = heightTarget;
		gui.pixelInset=rect;	
	}
}
