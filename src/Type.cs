/*
 * Five categories: light, heavy, gun, drop and special.
 */
using System;
using UnityEngine;

[System.Serializable]
public enum Type { Light, Heavy, Gun, Drop, Special }
