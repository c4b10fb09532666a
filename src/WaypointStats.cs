/*
 * Holds two inspector-set area values and has no behaviour of its own.
 */
using UnityEngine;

[System.Serializable]
public class WaypointStats : MonoBehaviour {
	
	public float areaToCheck;
	public float areaToCalculateDistribution;
	
	public virtual void Main() {}
}
