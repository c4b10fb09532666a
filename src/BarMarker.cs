/*
 * Places a marker texture against a bar. It anchors the marker's center to the background bar's
 * center-left, lays it out, then shifts it horizontally by the gap between the background and fill
 * insets.
 */
using UnityEngine;

[System.Serializable]
public class BarMarker {
	public TextureGUI marker;
	public GUITexture backgroundBar;
	public GUITexture fillBar;

	//only works for LtR bars when relativePosition is 0
	public virtual void  setMarker (){
		marker.textureAnchorPoint = TextureGUI.Point.Center;
		marker.textureRelativePosition.texture = backgroundBar;
		marker.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterLeft;
        marker.setTexture();
	
		// The offset is the background's inset x minus the fill's inset x, added to the marker's
		// x. For example, background 100 and fill 90 move the marker 10 pixels right.
		float offset = backgroundBar.pixelInset.x - fillBar.pixelInset.x;
		float result = marker.texture.pixelInset.x + offset;
		Rect inset = marker.texture.pixelInset;
		inset.x = result;
		marker.texture.pixelInset = inset;
	
	}
}
