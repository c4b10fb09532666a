using UnityEngine;

///<summary>
///Textures are resized according with its texture parameter on Texture relative position.
///If Texture has not any setted, textures are resized according with Screen Size.
///If Texture Relative Position have texture limit on Texture Limit Factor, Texture GUI is limited by its height.
///</summary>
[System.Serializable]
public class TextureGUI
{
	/// <summary>
	/// All three Point enums list the same nine positions in the same order, but they are separate
	/// types and are never converted into one another.
	/// </summary>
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

	public GUITexture texture;

	public Point textureAnchorPoint = Point.BottomLeft;
	public ScreenAnchor screenAnchorPoint;
	public TextureAnchor textureRelativePosition;
	public Borders border;

	public float  maxAlpha = 1;
	public GUITexture textureLimitFactor;
	
	//How Sized this texture.
	public float sizePercentageWidth;
	public float sizePercentageHeight;
	
	public bool symmetricalSizePercentage;
	public bool sizeRelativeTexture;
	public bool heightLimitFactor;
	
	
	//How Margin this texture.
	public float marginPercentageWidth;
	public float marginPercentageHeight;
	
	public bool symmetricalMargin;
	public bool marginRelativeTexture;
	
	// These variables are settled to get back his values.
	public float width;
	public float height;
	public Vector2 offset;
	private Vector2 originalOffset;
	
	/// <summary>
	/// The size and margin values are fractions, not whole percentages: a width of 0.25 on a 1024
	/// pixel screen gives 256 pixels.
	/// </summary>
	public TextureGUI( float sizePerctWidth, float sizePerctHeight, bool symmetricalSize, float marginPerctWidth, float marginPerctHeight, bool symmetricalMargn) { 
		
		sizePercentageWidth = sizePerctWidth;
		sizePercentageHeight = sizePerctHeight;
		symmetricalSizePercentage = symmetricalSize;
		
		
		marginPercentageWidth = marginPerctWidth;
		marginPercentageHeight = marginPerctHeight;
		
		symmetricalMargin = symmetricalMargn;
		
	}
	
	//Resize the texture acorgin its percentages calculated aceording with Screen sizes.
	public virtual void setSizeScreenRelative()
	{
		width = Screen.width * sizePercentageWidth;
		if(symmetricalSizePercentage == false)
		{
			height = Screen.height * sizePercentageHeight;	
		}
		else
		{
			// With symmetric sizing the height copies the width in pixels, so sizePercentageHeight
			// is ignored and the texture comes out square.
			height = width;
		}
		Rect inset = texture.pixelInset;
		inset.width = width; 
		inset.height = height;
		texture.pixelInset = inset;
	}
	
	//Resize the texture aceorging with Texture Relative texture setted.
	public virtual void setSizeTextureRelative()
	{
		// Half of each border is taken off the size. A 200 wide reference at 0.5 with left and
		// right borders of 10 gives 100 - 5 - 5 = 90.
		width = textureRelativePosition.texture.pixelInset.width * sizePercentageWidth - border.left * 0.5f - border.right * 0.5f;
		if(symmetricalSizePercentage == false)
		{
			height = textureRelativePosition.texture.pixelInset.height * sizePercentageHeight - border.top * 0.5f - border.bottom * 0.5f;
		}
		else
		{
			height = width;
		}
		Rect inset = texture.pixelInset;
		inset.width = width; 
		inset.height = height;
		texture.pixelInset = inset;
	}
	
	// The texture is limited by tall acording to textureLimitFactor
	public virtual void limitSizeTextureRelative()
	{
		float ratio;
		if(textureLimitFactor == null)
		{
			// Only a texture taller than the limit gets shrunk, and the width is scaled by the
			// same ratio so the shape stays the same. A 120 by 60 texture under an 80 tall
			// reference stays as it is.
			if(texture.pixelInset.height > textureRelativePosition.texture.pixelInset.height)
			{
				// The divisor cannot be zero here, because this branch only runs when the texture
				// height is greater than the limit height.
				ratio  = textureRelativePosition.texture.pixelInset.height / texture.pixelInset.height;
			
				Rect inset = texture.pixelInset;
				inset.height =  textureRelativePosition.texture.pixelInset.height;
				inset.width = inset.width * ratio;
				texture.pixelInset = inset;
			}
		}
		else
		{
			if(texture.pixelInset.height> textureLimitFactor.pixelInset.height)
			{
				ratio = textureLimitFactor.pixelInset.height / texture.pixelInset.height;
			
				Rect inset = texture.pixelInset;
				inset.height =  textureLimitFactor.pixelInset.height;
				inset.width =  inset.width * ratio;
				texture.pixelInset = inset;
			
			}
		}
		
		// width and height are copied back after the clamp, so callers read the final limited size
		// and not the value from setSizeTextureRelative.
		width = texture.pixelInset.width;
		height = texture.pixelInset.height;
	}
	
	//Set the texture at position calculated with ScreenAnchor.
	public virtual 	void setPositionScreenRelative()
	{
		screenAnchorPoint.CalculateScreenAnchor();
		offset = screenAnchorPoint.offset;
	}
	
	//Set the texture at position calculated with TextureAnchor, It use the texture setted on TextureRelativePosition to get the referencial position
	public virtual void setPositionTextureRelative()
	{
		textureRelativePosition.CalculateTextureAnchor();
		offset = textureRelativePosition.offset;
	}
	
	//A margin facter calculated on Screen size added to previus offset calculated on setPositionScreenRelative()
	public virtual void setPositionScreenMargin()
	{
		// The margin is added to the offset already present, so a position method must run first.
		// Otherwise the margin piles up on the offset from the last call.
		originalOffset = offset;
		offset.x = originalOffset.x + marginPercentageWidth * Screen.width;
		if(symmetricalMargin == false)
		{
			offset.y = originalOffset.y + marginPercentageHeight * Screen.height;
		}
		else
		{
			// With a symmetric margin both axes use the width fraction times the screen width, so
			// the gap is the same number of pixels horizontally and vertically.
			offset.y = originalOffset.y + marginPercentageWidth * Screen.width;
		}
	}
	
	//A margin facter calculated on Texture relative size added to previus offset calculated on setPositionTextureRelative()
	public virtual void setPositionTextureMargin()
	{
		originalOffset = offset;
		offset.x = originalOffset.x + marginPercentageWidth * textureRelativePosition.texture.pixelInset.width;
		if(symmetricalMargin == false)
		{
			offset.y = originalOffset.y + marginPercentageHeight * textureRelativePosition.texture.pixelInset.height;
		}
		else
		{
			offset.y = originalOffset.y + marginPercentageWidth * textureRelativePosition.texture.pixelInset.width;
		}
	}
	
	//The texture relative position is calculated as a bottom left point by TextureAnchor.CalculateTexture(). this function ajust the offset according to texture anchor point.
	public virtual void setTextureAnchor()
	{
		// The anchor offset is treated as a bottom-left corner, and the texture's own size is
		// subtracted to line up the chosen point. Center on a 100 by 40 texture moves it by (-50,
		// -20).
		originalOffset = offset;
		if(texture)
		{
			switch(textureAnchorPoint)
			{
				case Point.BottomLeft:
				{
					// nada que hacer ya deberia estar calculada.
					break;
				}
				case Point.BottomCenter:
				{	
					offset.x = originalOffset.x - texture.pixelInset.width * 0.5f;
					break;
				}	
				case Point.BottomRight:
				{
					offset.x = originalOffset.x - texture.pixelInset.width;
					break;
				}
				case Point.CenterLeft:
				{
					offset.y = originalOffset.y - texture.pixelInset.height * 0.5f;
					break;
				}
				case Point.Center:
				{
					offset.x = originalOffset.x - texture.pixelInset.width * 0.5f;
					offset.y = originalOffset.y - texture.pixelInset.height * 0.5f;
					break;
				}
				case Point.CenterRight:
				{
					offset.x = originalOffset.x - texture.pixelInset.width;
					offset.y = originalOffset.y - texture.pixelInset.height * 0.5f;
					break;
				}
				case Point.TopLeft:
				{
					offset.y = originalOffset.y - texture.pixelInset.height;
					break;
				}
				case Point.TopCenter:
				{
					offset.x = originalOffset.x - texture.pixelInset.width * 0.5f;
					offset.y = originalOffset.y - texture.pixelInset.height;
					break;
				}
				case Point.TopRight:
				{
					offset.x = originalOffset.x - texture.pixelInset.width;
					offset.y = originalOffset.y - texture.pixelInset.height;
					break;
				}
			}
		}
	}
	
	//It will use the aboved function to resize, and set the offset for moving the texture.
	public virtual void setTexture()
	{
		// The order matters: size, then position, then margin, then anchor. setTextureAnchor reads
		// the pixelInset size that the sizing step just wrote.
		if(textureRelativePosition.texture != null && sizeRelativeTexture)
		{
			setSizeTextureRelative();
			if(heightLimitFactor == true)
			{
				limitSizeTextureRelative();
			}
		}
		else
		{
			setSizeScreenRelative();
		}
		if(textureRelativePosition.texture != null)
		{
			setPositionTextureRelative();
		}
		else
		{
			setPositionScreenRelative();
		}
		// Texture-relative margins are used only when a reference texture is set. Without one the
		// screen margin applies even if marginRelativeTexture is true.
		if(textureRelativePosition.texture != null && marginRelativeTexture == true)
		{
			setPositionTextureMargin();
		}
		else
		{
			setPositionScreenMargin();
		}
		
		setTextureAnchor();
		Rect inset = texture.pixelInset;
		inset.x = offset.x; 
		inset.y = offset.y;
		texture.pixelInset = inset;
		
		// The texture is only enabled while its GameObject is active. This keeps a texture that
		// was deliberately deactivated from being switched back on by a layout pass.
		if(!texture.enabled && texture.gameObject.active)
			texture.enabled = true;	
	}
	
	//Simple function to ajust the alpha of texture
	public virtual void setAlpha(float alpha)
	{
		// Only the alpha channel changes, and the tint RGB stays as it is. maxAlpha is not read
		// here.
		Color color = texture.color;
	 	color.a = alpha;
		texture.color = color;
	}
	
}
