/*
 * Turns one of nine named points into a screen pixel position, with the origin at bottom-left and
 * y growing upward. The result is stored in offset and read by
 * TextureGUI.setPositionScreenRelative. offset is a snapshot, so it must be recalculated after the
 * screen size changes.
 */
using UnityEngine;

[System.Serializable]
public class ScreenAnchor {

	[System.Serializable]
	public enum Point { BottomLeft, 
						BottomCenter, 
						BottomRight, 
						
						CenterLeft, 
						Center, 
						CenterRight, 
						
						TopLeft,
						TopCenter,
						TopRight}

	public Vector2 offset;
	public Point anchorPoint = Point.BottomLeft;
	
	public virtual void CalculateScreenAnchor()
	{
		// On a 1280×720 screen, Center gives (640, 360) and TopRight gives (1280, 720).
		switch(anchorPoint)
		{
			case Point.BottomLeft:
			{
				offset = new Vector2(0, 0);
				break;
			}
			case Point.BottomCenter:
			{	
				
				offset = new Vector2(Screen.width * 0.5f,0);
			
				break;
			}	
			case Point.BottomRight:
			{
				
				offset = new Vector2(Screen.width, 0);
				break;
			}
			case Point.CenterLeft:
			{
				offset = new Vector2(0, Screen.height * 0.5f);
				break;
			}
			case Point.Center:
			{
				offset = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
				break;
			}
			case Point.CenterRight:
			{
				offset = new Vector2(Screen.width, Screen.height * 0.5f);
				break;
			}
			case Point.TopRight:
			{
				offset = new Vector2(Screen.width, Screen.height);
				break;
			}
			case Point.TopCenter:
			{
				offset = new Vector2(Screen.width * 0.5f, Screen.height);
				break;
			}
			case Point.TopLeft:
			{
				offset = new Vector2(0,Screen.height);
				break;
			}
		}
	}

	
}
