/*
 * UFO states: the plane's movement states plus spawning, damaging and dead.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum UfoState { Idle, Patrolling, MovingToSpawn, MovingAlternativeToSpawn, Spawning, Damaging, Dead }
