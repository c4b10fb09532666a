/*
 * Overlays a GUIText on a background texture. setTextOverTexture lays out the background and finds
 * its center through a TextureAnchor. It then places the text at that center plus percentages of
 * the background's width and height. setText runs this layout before applying font, material and
 * string. UpdateText changes only the string, and Show and Hide toggle both parts.
 */
using UnityEngine;

[System.Serializable]
public class TextOverTexture {
	public TextureGUI background;
	public bool hideBackground;
	public GUIText text;
	public float textOffsetPercentageHeight;
	public float textOffsetPercentageWidth;
	public TextureAnchor tempText;
	
	public virtual void  setTextOverTexture (){
		// The background is activated before layout and measuring. When hideBackground is set, it
		// is deactivated only at the end, after its size has fed the text offset.
		background.texture.gameObject.active = true;
		background.setTexture();
		tempText.texture = background.texture;
		tempText.textureAnchorPoint = TextureAnchor.Point.Center;
		tempText.GetTextureSize();
		tempText.CalculateTextureAnchor();
		// The center offset plus a fraction of the background size gives the text position. For
		// example, an offset x of 50, a width of 200 and a fraction of 0.1 give 70.
		float x  = tempText.offset.x + background.width * textOffsetPercentageWidth;
		float y  = tempText.offset.y + background.height * textOffsetPercentageHeight;
		Vector2 pixelOffset = text.pixelOffset;
		pixelOffset.x = x;
		pixelOffset.y = y;
		text.pixelOffset = pixelOffset;
		text.gameObject.active = true;
		(text.GetComponent(typeof(GUIText))as GUIText).enabled = true;
		// Only the GameObject is deactivated here, while the text stays active.
		if(hideBackground) background.texture.gameObject.active = false;
		
	}
	
	
	public virtual void  setText (string textToDisplay, FontCustom font, Material mat){
		setTextOverTexture();
		text.font = font.font;
		text.material = mat;
		text.enabled = true;
		text.text = textToDisplay;
	}
	
	/// <summary>
	/// No layout, font or activation happens here, so setText or setTextOverTexture must already
	/// have run.
	/// </summary>
	public virtual void  UpdateText (string textToDisplay){
		this.text.text = textToDisplay;
	}
	
	public virtual void  Show (){
		background.texture.gameObject.active = true;
		(background.texture.GetComponent(typeof(GUITexture))as GUITexture).enabled = true;
		text.gameObject.active = true;
		(text.GetComponent(typeof(GUIText))as GUIText).enabled = true;
	}
	
	public virtual void  Hide (){
		background.texture.gameObject.active = false;
		(background.texture.GetComponent(typeof(GUITexture))as GUITexture).enabled = false;
		text.gameObject.active = false;
		(text.GetComponent(typeof(GUIText))as GUIText).enabled = false;
	}
}
