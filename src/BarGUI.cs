/*
 * Lays out a percentage bar from three TextureGUI pieces inside barArea, then scales its fill.
 * setBar puts the logo at one end of barArea and sizes the background from the logo or from
 * barArea. It then fits the fill to the background and records the fill's width in fullWidth.
 * setPercentage scales from that value, so setBar must run first and again after any relayout.
 * Glow and UnGlow only retint the logo and the fill.
 */
using UnityEngine;

/// <summary>
/// Bar GU.
/// Make a Percentage Bar.
/// </summary>
[System.Serializable]
public class BarGUI
{	
	[System.Serializable]
	public enum Direction {Left, Right}
	/// <summary>
	/// Default-constructing the enum gives its first value, Left.
	/// </summary>
	public BarGUI.Direction barDirection = new Direction();
	/// <summary>
	/// Background height as a fraction of the logo's height, in both directions.
	/// </summary>
	public float barWidthPercentageLogoRelative;
	/// <summary>
	/// Fraction of the logo's width by which the background reaches under the logo.
	/// </summary>
	public float backgroundBarOffset;
	
	public float blinkSpeed;
	public GUITexture barArea;
	
	public TextureGUI logo;
	public TextureGUI barBackground;
	public TextureGUI barFill;
	public float barPercentage;
	
	/// <summary>
	/// Fill width at 100%, captured by setBar.
	/// </summary>
	public float fullWidth;
		
	
	public virtual void setBar(){
			
			if(barDirection == BarGUI.Direction.Left)
			{
				logo.textureAnchorPoint = TextureGUI.Point.CenterLeft;
				logo.textureRelativePosition.texture = barArea;
				logo.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterLeft;
				// When logo has no textureLimitFactor, a width of 1 with symmetrical sizing makes
				// a square as wide as barArea. The height limit then shrinks it to barArea's
				// height, so a 300×50 area gives a 50×50 logo.
				logo.sizePercentageWidth = 1; 
				logo.symmetricalSizePercentage = true;
				logo.sizeRelativeTexture = true;
				logo.heightLimitFactor = true;
				logo.setTexture();
				
				
				barBackground.textureAnchorPoint = TextureGUI.Point.CenterLeft;
				barBackground.textureRelativePosition.texture = logo.texture;
				barBackground.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterRight;
				barBackground.sizePercentageHeight = barWidthPercentageLogoRelative;
				barBackground.sizeRelativeTexture = true;
				// The negative margin slides the background left over the logo by
				// backgroundBarOffset of the logo width.
				barBackground.marginPercentageWidth = -backgroundBarOffset;
				barBackground.marginRelativeTexture = true;
				barBackground.setTexture();
				
				Rect backgroundInset = barBackground.texture.pixelInset;
				// Ends the background where barArea would end if measured from the logo's x. With
				// width 300, logo x 10 and background x 55, the width is 255 and the right edge is
				// at 310.
				backgroundInset.width = barArea.pixelInset.width - (barBackground.offset.x - logo.offset.x);
				barBackground.texture.pixelInset = backgroundInset;
				
				
				
				
			}
			
			
			
			
			if(barDirection == BarGUI.Direction.Right)
			{
				logo.textureAnchorPoint = TextureGUI.Point.CenterRight;
				logo.textureRelativePosition.texture = barArea;
				logo.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterRight;
				logo.sizePercentageWidth = 1; 
				logo.symmetricalSizePercentage = true;
				logo.sizeRelativeTexture = true;
				logo.heightLimitFactor = true;
				logo.setTexture();
				
				
				barBackground.textureAnchorPoint = TextureGUI.Point.CenterLeft;
				barBackground.textureRelativePosition.texture = barArea;
				barBackground.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterLeft;
				// The fraction is rescaled so that the result, relative to barArea, equals
				// barWidthPercentageLogoRelative times the logo height. With barArea 50, logo 40
				// and a fraction of 0.5, this gives 0.4 × 50 = 20 = 0.5 × 40.
				barBackground.sizePercentageHeight = logo.texture.pixelInset.height / barArea.pixelInset.height * barWidthPercentageLogoRelative;
				barBackground.sizeRelativeTexture = true;
				barBackground.setTexture();
				
				
				Rect backgroundInset = barBackground.texture.pixelInset;
				// With width 300, logo width 50 and offset 0.2, the background is 260 wide: it
				// runs from barArea's left edge to 10 px inside the logo.
				backgroundInset.width =  barArea.pixelInset.width - logo.texture.pixelInset.width * (1-backgroundBarOffset);
				barBackground.texture.pixelInset = backgroundInset;
				
			}
			
			//Bar Filling Settings
			barFill.textureRelativePosition.texture = barBackground.texture;
			barFill.textureAnchorPoint = TextureGUI.Point.Center;
			barFill.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.Center;	
			
			barFill.sizePercentageWidth = 1;
			barFill.sizePercentageHeight = 1;

			barFill.sizeRelativeTexture = true;
			
			barFill.marginRelativeTexture = true;

			
			barFill.setTexture();

		
			fullWidth = barFill.texture.pixelInset.width;
		
			barPercentage = 100;
}
		
	
	
	public virtual void setPercentage(float percentage){
		percentage = Mathf.Clamp(percentage, 0, 100);
		Rect fillInset = barFill.texture.pixelInset;
		// Only the width changes, so the fill shrinks toward its left edge. For example, fullWidth
		// 200 at 37.5 gives 75; inputs above 100 or below 0 are clamped first.
		fillInset.width = fullWidth * percentage * 0.01f;
		barFill.texture.pixelInset = fillInset;
		barPercentage = percentage;
	}
	
	public virtual void Glow(){
			logo.texture.color = new Vector4(0.8f,0.8f,0.8f,0.5f);
			barFill.texture.color = new Vector4(0.8f,0.8f,0.8f,0.5f);
	}
	
	public virtual void UnGlow(){
			logo.texture.color = new Vector4(0.5f,0.5f,0.5f,0.5f);
			barFill.texture.color = new Vector4(0.5f,0.5f,0.5f,0.5f);
	}
}
