/*
 * Serializable camera preset, picked by mode in CameraController and read each frame for position,
 * angle, field of view and fog.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CameraSettings 
{
    public string name;
    public CameraMode mode;
    public float height;
    public float offsetZ;
    public float angle;
    public bool fixedX;
    public bool carDependentPosition;
    public bool fixedAngle;
    public float fov;
    public bool fog;

    public float carRotationMultiplier = 1f;
}
