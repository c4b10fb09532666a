/*
 * Lays out and toggles a dialogue box made of a background, a portrait, a forward button, a text
 * area and a GUIText. CalculateTextArea does the first layout with every piece hidden. It places
 * the background first because the other three are positioned and sized from it. It then fits the
 * text area between the portrait's right side and the button's left edge and pins the text to the
 * area's left edge at 45% of its height. setDialogueBox repeats that layout and shows the box,
 * setText chooses the portrait and font, and DisableAll and EnableAll switch the pieces off or on
 * together.
 */
using UnityEngine;

[System.Serializable]
public class DialogueGUI {
	
	
	[System.Serializable]
	public enum Character { Katy, Duncan, Professor, King, Gerald, Princess }
	
	public Texture katyPortrait;
	public Texture DuncanPortrait;
	public Texture ProfessorPortrait;
	public Texture kingMoonstar;
	public Texture geraldHonda;
	public Texture princess;
	
	public TextureGUI background;
	public TextureGUI image;
	public TextureGUI fowardButton;
	public TextureGUI textArea;
	public GUIText text;
	
	public virtual void CalculateTextArea()
	{
		background.textureAnchorPoint = TextureGUI.Point.CenterLeft;
		background.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterLeft;
		background.sizeRelativeTexture = true;
		background.marginRelativeTexture = true;
		
		// Hiding the object first keeps the piece invisible after layout, since setTexture
		// re-enables the GUITexture only on an active object.
		background.texture.gameObject.active = false;
		(background.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		background.setTexture();
		
		image.textureAnchorPoint = TextureGUI.Point.CenterLeft;
		image.textureRelativePosition.texture = background.texture;
		image.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterLeft;
		image.textureLimitFactor = background.texture;
		// Gives a square portrait capped at the background's height. A 600×100 background with
		// width fraction 0.2 gives 120×120, reduced to 100×100.
		image.symmetricalSizePercentage = true;
		image.sizeRelativeTexture = true;
		image.heightLimitFactor = true;
		image.marginRelativeTexture = true;
	
		image.texture.gameObject.active = false;
		(image.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		image.setTexture();
		

		// The button's bottom centre sits on the background's bottom-right corner, so half of it
		// lies past that edge before margins apply.
		fowardButton.textureAnchorPoint = TextureGUI.Point.BottomCenter;
		fowardButton.textureRelativePosition.texture = background.texture;
		fowardButton.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.BottomRight;
		fowardButton.symmetricalSizePercentage = true;
		fowardButton.sizeRelativeTexture = true;
		fowardButton.heightLimitFactor = true;
		fowardButton.marginRelativeTexture = true;
		
		fowardButton.texture.gameObject.active = false;
		(fowardButton.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		fowardButton.setTexture();
		
		textArea.textureAnchorPoint = TextureGUI.Point.Center;
		textArea.textureRelativePosition.texture = background.texture;
		textArea.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.Center;
		// Caps the height at the background's and scales the width by the same ratio.
		textArea.textureLimitFactor = background.texture; 
		textArea.sizeRelativeTexture = true;
		textArea.heightLimitFactor = true;
		
		textArea.texture.gameObject.active = false;
		(textArea.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		textArea.setTexture();
		Rect areaInset = textArea.texture.pixelInset;
		// Starts the text area right of the portrait plus a quarter of its margin. Portrait x 10,
		// width 100 and margin 0.02 on a 600-wide background give x 113.
		areaInset.x = image.texture.pixelInset.x + image.width + image.marginPercentageWidth * background.texture.pixelInset.width * 0.25f;
		// Written back before the next line reads pixelInset.x.
		textArea.texture.pixelInset = areaInset;
		// Ends the area at the button's left edge: a button at x 550 gives width 437.
		areaInset.width = fowardButton.texture.pixelInset.x - textArea.texture.pixelInset.x;
		textArea.texture.pixelInset = areaInset;
		
		// The text is hidden, but its object is left active.
		text.enabled = false;
		(text.GetComponent(typeof(GUIText)) as GUIText).enabled = false;
		//height and y pertenece a la caja de textArea y no depende de font
		Vector2 textOffset = text.pixelOffset;
		textOffset.x = textArea.texture.pixelInset.x;
		textOffset.y = textArea.texture.pixelInset.y + textArea.texture.pixelInset.height * 0.45f;
		text.pixelOffset = textOffset;
		
	}
	
	public virtual void setDialogueBox()
	{
		background.texture.gameObject.active = true;
		background.setTexture();
		
		// The portrait stays hidden until setText picks a face.
		image.texture.gameObject.active = false;
		image.setTexture();
		
		fowardButton.texture.gameObject.active = true;
		(fowardButton.texture.GetComponent(typeof(ButtonFowardText)) as ButtonFowardText).enabled = true;
		fowardButton.setTexture();
		
		// textArea is relaid out, but its object is not activated here.
		textArea.setTexture();
		Rect areaInset = textArea.texture.pixelInset;
		areaInset.x = image.texture.pixelInset.x + image.width + image.marginPercentageWidth * background.texture.pixelInset.width * 0.25f;
		textArea.texture.pixelInset = areaInset;
		areaInset.width = fowardButton.texture.pixelInset.x - textArea.texture.pixelInset.x;
		textArea.texture.pixelInset = areaInset;
		
		text.gameObject.active = true;
		(text.GetComponent(typeof(GUIText)) as GUIText).enabled = true;
		Vector2 textOffset = text.pixelOffset;
		textOffset.x = textArea.texture.pixelInset.x;
		textOffset.y = textArea.texture.pixelInset.y + textArea.texture.pixelInset.height * 0.45f;
		text.pixelOffset = textOffset;
	}
	
	/// <summary>
	/// Pixel size of the text area as of the last layout.
	/// </summary>
	public virtual Vector2 GetTextArea()
	{
		Vector2 area;
		area.x = textArea.texture.pixelInset.width;
		area.y = textArea.texture.pixelInset.height;
		return area;
	}
	
	/// <summary>
	/// Takes DialogueGUI.Character, a separate enum from Dialogue.Character with the same order, so
	/// a cast maps between them by position. A value matching no case keeps the previous portrait.
	/// </summary>
	public virtual void setText(Character character, string textToDisplay, FontCustom font)
	{
		switch(character)
		{
			case Character.Katy:
			{
				image.texture.texture = katyPortrait;
				break;
			}
			case Character.Duncan:
			{
				image.texture.texture = DuncanPortrait;
				break;
				}
			case Character.Professor:
			{	
				image.texture.texture = ProfessorPortrait;
				break;
			}
			case Character.King:
			{	
				image.texture.texture = kingMoonstar;
				break;
			}
			case Character.Gerald:
			{	
				image.texture.texture = geraldHonda;
				break;
			}
			case Character.Princess:
			{
				image.texture.texture = princess;
				 break;
			}
		}
		
		// Shows the portrait without relaying it out.
		image.texture.gameObject.active = true;
		(image.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
		
		text.font = font.font;
		
		//Set the font.material for the customFont selectedLine
		text.material	= font.material;
		// Enables the GUIText but does not activate its object; setDialogueBox or EnableAll does
		// that.
		text.enabled = true;
		text.text = textToDisplay;
	}
	
	public virtual void DisableAll(){
			background.texture.gameObject.active = false;
			(background.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
	
			image.texture.gameObject.active = false;
			(image.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		
			fowardButton.texture.gameObject.active = false;
			(fowardButton.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
			(fowardButton.texture.GetComponent(typeof(ButtonFowardText)) as ButtonFowardText).enabled = false;
		
			textArea.texture.gameObject.active = false;
			(textArea.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		
			text.gameObject.active = false;
			text.enabled = false;

			}
	/// <summary>
	/// Reactivates the pieces without relaying them out and leaves textArea's object untouched.
	/// </summary>
	public virtual void EnableAll(){
			background.texture.gameObject.active = true;
			(background.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
			
			image.texture.gameObject.active = true;
			(image.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
			
			fowardButton.texture.gameObject.active = true;
			(fowardButton.texture.GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
			(fowardButton.texture.GetComponent(typeof(ButtonFowardText)) as ButtonFowardText).enabled = true;
			
			text.gameObject.active = true;
			text.enabled = true;	

	}
	
}
