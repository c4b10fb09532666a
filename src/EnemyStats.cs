/*
 * Empty MonoBehaviour whose only member, Main, does nothing.
 */
using System;
using UnityEngine;

[Serializable]

public class EnemyStats : MonoBehaviour
{
	public virtual void Main ()
	{
	}
}
