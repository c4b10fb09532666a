/*
 * Drives a two-part shutter: a top texture hanging from the screen's top edge and a bottom texture
 * rising from its bottom edge. PreloadShutter sets both anchors and a zero height. SetShutter then
 * activates both and resizes them to one shared height. DisableAll turns both off again.
 */
using UnityEngine;

[System.Serializable]
public class ShutterEffect  {
	public TextureGUI upper;
	public TextureGUI bottom;

	public virtual void  PreloadShutter (){
		upper.textureAnchorPoint = TextureGUI.Point.BottomCenter;
		upper.screenAnchorPoint.anchorPoint = ScreenAnchor.Point.TopCenter;
		// Width is 110% of the screen for each half, with the height starting at zero.
		upper.sizePercentageWidth = 1.1f;
		upper.sizePercentageHeight = 0;
		
		bottom.textureAnchorPoint = TextureGUI.Point.TopCenter;
		bottom.screenAnchorPoint.anchorPoint = ScreenAnchor.Point.BottomCenter;
		bottom.sizePercentageWidth = 1.1f;
		bottom.sizePercentageHeight = 0;
		
		upper.setTexture();
		bottom.setTexture();
		}
	
	public virtual void  SetShutter (float percentage){
		percentage = Mathf.Clamp01(percentage);
		// Both the GameObject and its GUITexture component are switched on, so a shutter left by
		// DisableAll reappears.
		upper.texture.gameObject.active = true;
		(upper.texture.GetComponent(typeof(GUITexture))as GUITexture).enabled = true;
		bottom.texture.gameObject.active = true;
		(bottom.texture.GetComponent(typeof(GUITexture))as GUITexture).enabled = true;
		
		// Percentage is clamped to 0..1 and mapped to the range -0.5..0. A value of 1 gives 0, 0.5
		// gives -0.25, and 0 gives -0.5. Both halves share the value.
		upper.sizePercentageHeight = 0.5f * percentage - 0.5f;
		bottom.sizePercentageHeight = upper.sizePercentageHeight;
		upper.setTexture();
		bottom.setTexture();
		

	}
	
	public virtual void  DisableAll (){
		upper.texture.gameObject.active = false;
		(upper.texture.GetComponent(typeof(GUITexture))as GUITexture).enabled = false;
		bottom.texture.gameObject.active = false;
		(bottom.texture.GetComponent(typeof(GUITexture))as GUITexture).enabled = false;
	}
}
