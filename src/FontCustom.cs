using UnityEngine;

[System.Serializable]
public class FontCustom{
	
	//Font for render the text
	public Font font;
	
	//Selective customFont for each line on the dialoge.
	public Material material;
	
	public Material materialSecondaryCounter;
	
	public Material damageCounter;
	//Calculated size of 1 average character.
	public float averageWidth;
	
	//Spacewidth size calculation.
	public float spaceWidth;
	
}
