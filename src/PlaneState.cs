/*
 * Plane states: idle, patrolling, or heading to spawn by either route.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum PlaneState { Idle, Patrolling, MovingToSpawn, MovingAlternativeToSpawn }
