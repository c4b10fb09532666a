/*
 * Finds a reference point on another GUITexture. CalculateTextureAnchor reads that texture's
 * pixelInset and stores in offset the pixel position of the chosen corner, edge midpoint or
 * centre, with y growing upward. TextureGUI.setPositionTextureRelative calls it and uses offset as
 * the start point before adding margins and shifting by its own anchor. Nothing updates
 * automatically, so recalculate after the referenced texture moves or resizes.
 */
using UnityEngine;

[System.Serializable]
public class TextureAnchor {
	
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
	/// <summary>
	/// Filled only by GetTextureSize.
	/// </summary>
	public float width;
	public float height;
	
	public Vector2 offset;
	/// <summary>
	/// Bottom-left corner of the referenced inset, the base for every case.
	/// </summary>
	private Vector2 originalOffset;
	
	public virtual void GetTextureSize()
	{
		width = texture.pixelInset.width;
		height = texture.pixelInset.height;
	}
	
	public virtual void CalculateTextureAnchor()
	{
		originalOffset.x = texture.pixelInset.x;
		originalOffset.y = texture.pixelInset.y;
	
		
		if(texture)
		{
			// An inset at x 100, y 20, 200×40 gives (300, 40) for CenterRight and (200, 60) for
			// TopCenter.
			switch(textureAnchorPoint)
			{
				case Point.BottomLeft:
				{
					offset.x = originalOffset.x;
					offset.y = originalOffset.y;
					break;
				}
				case Point.BottomCenter:
				{	
					offset.x = originalOffset.x + texture.pixelInset.width * 0.5f;
					offset.y = originalOffset.y;
					break;
				}	
				case Point.BottomRight:
				{
					offset.x = originalOffset.x + texture.pixelInset.width;
					offset.y = originalOffset.y;
					break;
				}
				case Point.CenterLeft:
				{
					offset.x = originalOffset.x;
					offset.y = originalOffset.y + texture.pixelInset.height * 0.5f;
					break;
				}
				case Point.Center:
				{
					offset.x = originalOffset.x + texture.pixelInset.width * 0.5f;
					offset.y = originalOffset.y + texture.pixelInset.height * 0.5f;
					break;
				}
				case Point.CenterRight:
				{
					offset.x = originalOffset.x + texture.pixelInset.width;
					offset.y = originalOffset.y + texture.pixelInset.height * 0.5f;
					break;
				}
				case Point.TopLeft:
				{
					offset.x = originalOffset.x;
					offset.y = originalOffset.y + texture.pixelInset.height;
					break;
				}
				case Point.TopCenter:
				{
					offset.x = originalOffset.x + texture.pixelInset.width * 0.5f;
					offset.y = originalOffset.y + texture.pixelInset.height;
					break;
				}
				case Point.TopRight:
				{
					offset.x = originalOffset.x + texture.pixelInset.width;
					offset.y = originalOffset.y + texture.pixelInset.height;
					break;
				}
			}
		}
	}
}
