/*
 * Character action states with three numbered attack states, plus stationary or forward-moving
 * directions.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum CharacterState { Idle, Walking, Running, Jumping, Falling, Sliding, Landing, Using, Attacking, Attacking2, Attacking3, Charging, AttackingCharge, Damaging, Dead }

[System.Serializable]
public enum Direction { Stationary, ForwardWalking, ForwardRunning}
