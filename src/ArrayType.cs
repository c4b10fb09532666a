/*
 * Lists eight element kinds, including Unity vector, rotation and color types.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum ArrayType { Float, Int32, Bool, String, Vector2, Vector3, Quaternion, Color }
