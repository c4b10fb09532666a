/*
 * Two states for a hand: searching, or attacking near.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum HandState { Searching, AttackingNear }
