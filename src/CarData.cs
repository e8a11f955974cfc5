/*
 * Holds one car's fixed catalogue values, serialized by Unity, and exposes its per-player state
 * through properties that read or write DataController on each access, keyed by the model string.
 * Upgrade levels, selected garage items and purchase status are therefore kept in DataController,
 * not in this object. The upgraded statistics and upgrade prices are recomputed from the current
 * levels every time they are read.
 */
using UnityEngine;

[System.Serializable]
public class CarData
{
	// general properties
	public string model;
	[System.NonSerialized] // this property is being set at run-time, it should not be serialized
	public int index;
	public int price;
	public bool hasExtraLife;

	// statistics
	public float maxSpeed;
	public float braking;
	public float handling;
	public float acceleration;
	public int maxSpeedMaxUpgrades;
	public int brakingMaxUpgrades;
	public int handlingMaxUpgrades;
	public int accelerationMaxUpgrades;
	public int engineSoundID;
	public float enginePitchModifier;

	// customization options
	public CarColor[] availableColors;
	public CarDecal[] availableDecals;
	public CarTire[] availableTires;

	// statistics that are calculated from upgrade levels
	public int maxSpeedUpgradeLevel { get { return DataController.instance.getMaxSpeedUpgradeLevelForCar(model); } }
	public int brakingUpgradeLevel { get { return DataController.instance.getBrakingUpgradeLevelForCar(model); } }
	public int handlingUpgradeLevel { get { return DataController.instance.getHandlingUpgradeLevelForCar(model); } }
	public int accelerationUpgradeLevel { get { return DataController.instance.getAccelerationUpgradeLevelForCar(model); } }

	/// <summary>
	/// Each upgrade level adds a fixed step: 260 × 0.03 = 7.8 to max speed, 7.5 to braking and
	/// handling, and 100 × 0.03 = 3 to acceleration; for example maxSpeed 200 at level 2 gives
	/// 215.6.
	/// </summary>
	public float upgradedMaxSpeed { get { return maxSpeed + maxSpeedUpgradeLevel * 260f * 0.03f; } }
	public float upgradedBraking { get { return braking + brakingUpgradeLevel * 250f * 0.03f; } }
	public float upgradedHandling { get { return handling + handlingUpgradeLevel * 250f * 0.03f; } }
	public float upgradedAcceleration { get { return acceleration + accelerationUpgradeLevel * 100f * 0.03f; } }

	/// <summary>
	/// Price is price/10 plus level × price/20 in integer arithmetic, then rounded down to whole
	/// hundreds: price 25000 at level 2 gives 2500 + 50000/20 = 5000, and price 12345 at level 0
	/// gives 1234, which becomes 1200.
	/// </summary>
	public int upgradeMaxSpeedPrice { get { return Mathf.FloorToInt((price / 10 + maxSpeedUpgradeLevel * price / 20) / 100f) * 100; } }
	public int upgradeAccelerationPrice { get { return Mathf.FloorToInt((price / 10 + accelerationUpgradeLevel * price / 20) / 100f) * 100; } }
	public int upgradeHandlingPrice { get { return Mathf.FloorToInt((price / 10 + handlingUpgradeLevel * price / 20) / 100f) * 100; } }
	public int upgradeBrakingPrice { get { return Mathf.FloorToInt((price / 10 + brakingUpgradeLevel * price / 20) / 100f) * 100; } }

	public void increaseMaxSpeedUpgradeLevel()
	{
		DataController.instance.increaseMaxSpeedUpgradeLevel(model);
	}
	public void increaseBrakingUpgradeLevel()
	{
		DataController.instance.increaseBrakingSpeedUpgradeLevel(model);
	}
	public void increaseHandlingUpgradeLevel()
	{
		DataController.instance.increaseStrafeSpeedUpgradeLevel(model);
	}
	public void increaseAccelerationUpgradeLevel()
	{
		DataController.instance.increaseAccelerationUpgradeLevel(model);
	}

	public CarColor lastSelectedColor
	{
		get
		{
			int colorIndex = DataController.instance.getLastSelectedColorForCar(model);
			// The stored value is used directly as an array position, and the setter stores
			// value.index, so each item's index has to equal its position in availableColors; the
			// decal and tire properties below work the same way.
			return availableColors[colorIndex];
		}
		set
		{
			DataController.instance.setLastSelectedColorForCar(model, value.index);
		}
	}
	public CarDecal lastSelectedDecal
	{
		get
		{
			int decalIndex = DataController.instance.getLastSelectedDecalForCar(model);
			return availableDecals[decalIndex];
		}
		set
		{
			DataController.instance.setLastSelectedDecalForCar(model, value.index);
		}
	}
	public CarTire lastSelectedTire
	{
		get
		{
			int tireIndex = DataController.instance.getLastSelectedTiresForCar(model);
			return availableTires[tireIndex];
		}
		set
		{
			DataController.instance.setLastSelectedTiresForCar(model, value.index);
		}
	}

	public CarTire lowPolyTires
	{
		get
		{
			// A new CarTire is built on each read, with only its folder set to "lowpoly".
			var lowPolyTires = new CarTire();
			lowPolyTires.folder = "lowpoly";
			return lowPolyTires;
		}
	}

	// car status
	public bool isPurchased
	{
		get
		{
			// A car with price 0 counts as purchased whatever DataController stores, so setting
			// false for it still leaves the getter returning true.
			return ((price == 0) || DataController.instance.isCarPurchased(model));
		}
		set
		{
			DataController.instance.setCarPurchased(model, value);
		}
	}

}
