/*
 * Boss behavior states; Unity stores an enum field as its integer value, so inserting members
 * shifts saved assignments.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum BossState
{
    Spawning,
    Idle,
    Searching,
    Patrolling,
    Pursuing,
    Confusing,
    Sleep,
    Damaging,
    Falling,
    Recovering,
    AttackingNear,
    AttackingFar,
    Dead,
    CollisionDetected,
    StrangeObjectDetected,
    MovingToObjectLove,
    Roar,
    Laugh
}
