/*
 * Enemy behavior states; the boss list repeats them, adding falling, near and far attacks, roar
 * and laugh.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum EnemyState
{
    Spawning,
    Idle,
    Searching,
    Patrolling,
    Pursuing,
    Confusing,
    Sleep,
    Damaging,
    Recovering,
    Attacking,
    Dead,
    CollisionDetected,
    StrangeObjectDetected,
    MovingToObjectLove
}
