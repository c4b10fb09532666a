/*
 * Four edge insets; TextureGUI subtracts half of each in texture-relative sizing.
 */
using UnityEngine;

[System.Serializable]
public class Borders {

	public float top;
	public float bottom;
	public float left;
	public float right;

}
