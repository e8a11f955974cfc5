/*
 * Holds a snapshot of a CarData: its customization options, upgraded stats, engine sound settings,
 * last selections and low-poly tires, copied field by field in the constructor. The three arrays
 * are reference types, so the snapshot shares its array elements with the source CarData.
 */
using UnityEngine;

public class CachedCarData
{
	public CarColor[] availableColors;
	public CarDecal[] availableDecals;
	public CarTire[] availableTires;

	public bool hasExtraLife = false;

	public float upgradedMaxSpeed;
	public float upgradedBraking;
	public float upgradedHandling;
    public float upgradedAcceleration;
	public int engineSoundID;
	public float enginePitchModifier;

	public CarColor lastSelectedColor;
	public CarDecal lastSelectedDecal;
	public CarTire lastSelectedTire;

	public CarTire lowPolyTires;

	public CachedCarData(CarData orgData)
	{
		availableColors = orgData.availableColors;
		availableDecals = orgData.availableDecals;
		availableTires = orgData.availableTires;
		hasExtraLife = orgData.hasExtraLife;
		upgradedMaxSpeed = orgData.upgradedMaxSpeed;
		upgradedBraking = orgData.upgradedBraking;
		upgradedHandling = orgData.upgradedHandling;
        upgradedAcceleration = orgData.upgradedAcceleration;
		enginePitchModifier = orgData.enginePitchModifier;
		engineSoundID = orgData.engineSoundID;
		lastSelectedColor = orgData.lastSelectedColor;
		lastSelectedDecal = orgData.lastSelectedDecal;
		lastSelectedTire = orgData.lastSelectedTire;
		lowPolyTires = orgData.lowPolyTires;
	}
}
