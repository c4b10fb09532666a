/*
 * Holds start positions for player, aircraft and UFO in one serializable group.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StoryStartPositions
{
    public Vector3 player;
    public Vector3 aircraft;
    public Vector3 ufo;
}
