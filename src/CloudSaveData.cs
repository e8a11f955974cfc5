/*
 * Builds a snapshot of the player's progress for cloud upload, converts it to and from UTF-8 JSON
 * bytes, and writes a downloaded snapshot back into local storage. create reads DataController,
 * the level list and each car in ApplicationController.cars. serialize and unserialize handle the
 * byte form. reload calls clearAll on DataController and then replays each saved value through the
 * same setters and upgrade methods the game uses. Garage items and selected items travel as their
 * index values, and reload turns them back into items by array position.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using I2.Loc;
using UnityEngine;
using System.Text;


// this is the container class for file that is uploaded to the cloud server
public class CloudSaveData
{
	public int coins;
	public int tickets;
	public int lastSelectedCarIndex;
	// last selected garage items for the currently selected car, used only to move data from and to the cloud
	public int lastSelectedColor;
	public int lastSelectedTire;
	public int lastSelectedDecal;
	public bool offerFacebookCompleted;
	public bool offerGooglePlusCompleted;
	public bool offerRateCompleted;
	public string offerGamesCompleted;
	public float musicVolume;
	public float sfxVolume;
	public List<string> unlockedLevels;
	public List<CloudCarData> cars;

	public static CloudSaveData create()
	{
		var result = new CloudSaveData();
		result.coins = DataController.instance.coins;
		result.tickets = DataController.instance.tickets;
		result.musicVolume = DataController.instance.musicVolume;
		result.sfxVolume = DataController.instance.sfxVolume;
		result.lastSelectedCarIndex = DataController.instance.lastSelectedCarIndex;
		result.offerFacebookCompleted = DataController.instance.offerFacebookCompleted;
		result.offerGooglePlusCompleted = DataController.instance.offerGooglePlusCompleted;
		result.offerRateCompleted = DataController.instance.offerRateCompleted;
		result.offerGamesCompleted = DataController.instance.offerGamesCompleted;

		// Only levels reporting isUnlocked are recorded, by id; reload unlocks each listed id.
		result.unlockedLevels = new List<string>();
		foreach(var level in LevelMenuController.instance.levels)
		{
			if(level.isUnlocked)
			{
				result.unlockedLevels.Add(level.id);
			}
		}

		result.cars = new List<CloudCarData>();
		foreach(var car in ApplicationController.instance.cars)
		{
			var carData = new CloudCarData();
			carData.model = car.model;
			// car.isPurchased is true for any car with price 0, so free cars are saved as
			// purchased.
			carData.isPurchased = car.isPurchased;
			// Reading the selected items indexes the car's item arrays with the stored selection,
			// so that selection must be a valid position in each array.
			carData.lastSelectedTire = car.lastSelectedTire.index;
			carData.lastSelectedDecal = car.lastSelectedDecal.index;
			carData.lastSelectedColor = car.lastSelectedColor.index;
			carData.maxSpeedUpgradeLevel = car.maxSpeedUpgradeLevel;
			carData.brakingUpgradeLevel = car.brakingUpgradeLevel;
			carData.accelerationUpgradeLevel = car.accelerationUpgradeLevel;
			carData.handlingUpgradeLevel = car.handlingUpgradeLevel;
			carData.unlockedColors = new List<int>();
			// For each item array, only items DataController marks as purchased for this model are
			// kept, stored as their index values.
			foreach(var color in car.availableColors)
			{
				if(DataController.instance.isGarageItemPurchased(carData.model, color))
				{
					carData.unlockedColors.Add(color.index);
				}
			}
			carData.unlockedDecals = new List<int>();
			foreach(var decal in car.availableDecals)
			{
				if(DataController.instance.isGarageItemPurchased(carData.model, decal))
				{
					carData.unlockedDecals.Add(decal.index);
				}
			}
			carData.unlockedTires = new List<int>();
			foreach(var tire in car.availableTires)
			{
				if(DataController.instance.isGarageItemPurchased(carData.model, tire))
				{
					carData.unlockedTires.Add(tire.index);
				}
			}
			result.cars.Add(carData);
		}

		return result;
	}

	public string description()
	{
		int carsCount = 0;
		foreach(var carData in this.cars)
		{
			if(carData.isPurchased)
			{
				carsCount++;
			}
		}
		// The localized format receives the purchased-car count, coins and tickets as arguments 0,
		// 1 and 2; free cars are included in the count because create saved them as purchased.
		return string.Format(ScriptLocalization.clouddescription, carsCount, this.coins, this.tickets);
	}

	public byte[] serialize()
	{
		// All public fields, including the nested CloudCarData lists, go into the JSON, which is
		// then encoded as UTF-8; unserialize reverses both steps.
		string jsonData = JsonConvert.SerializeObject(this);
		return System.Text.Encoding.UTF8.GetBytes(jsonData);
	}

	public void reload()
	{
		// clearAll runs before any value is written, so every write below is applied on top of the
		// cleared state.
		DataController.instance.clearAll();
		DataController.instance.coins = this.coins;
		DataController.instance.tickets = this.tickets;
		DataController.instance.musicVolume = this.musicVolume;
		DataController.instance.sfxVolume = this.sfxVolume;
		DataController.instance.lastSelectedCarIndex = this.lastSelectedCarIndex;
		DataController.instance.offerFacebookCompleted = this.offerFacebookCompleted;
		DataController.instance.offerGooglePlusCompleted = this.offerGooglePlusCompleted;
		DataController.instance.offerRateCompleted = this.offerRateCompleted;
		DataController.instance.offerGamesCompleted = this.offerGamesCompleted;

		foreach(var unlockedLevelId in this.unlockedLevels)
		{
			DataController.instance.unlockLevel(unlockedLevelId);
		}

		foreach(var carData in this.cars)
		{
			// Each saved car is looked up by model, so the model strings in the snapshot must
			// match cars known to ApplicationController.
			var car = ApplicationController.getCarWithModel(carData.model);
			car.isPurchased = carData.isPurchased;

			DataController.instance.setLastSelectedColorForCar(car.model, carData.lastSelectedColor);
			DataController.instance.setLastSelectedTiresForCar(car.model, carData.lastSelectedTire);
			DataController.instance.setLastSelectedDecalForCar(car.model, carData.lastSelectedDecal);

			// Upgrade levels are restored by calling the increase method once per stored level
			// instead of setting them; a stored acceleration level of 3 results in three
			// increaseAccelerationUpgradeLevel calls.
			for(int i = 0; i < carData.accelerationUpgradeLevel; i++)
			{
				car.increaseAccelerationUpgradeLevel();
			}
			for(int i = 0; i < carData.maxSpeedUpgradeLevel; i++)
			{
				car.increaseMaxSpeedUpgradeLevel();
			}
			for(int i = 0; i < carData.brakingUpgradeLevel; i++)
			{
				car.increaseBrakingUpgradeLevel();
			}
			for(int i = 0; i < carData.handlingUpgradeLevel; i++)
			{
				car.increaseHandlingUpgradeLevel();
			}
			foreach(var colorIndex in carData.unlockedColors)
			{
				// The saved index is used as a position in availableColors, which lines up only
				// while each item's index equals its position in the array; decals and tires
				// follow the same rule.
				DataController.instance.setGarageItemPurchased(car.model, car.availableColors[colorIndex]);
			}
			foreach(var decalIndex in carData.unlockedDecals)
			{
				DataController.instance.setGarageItemPurchased(car.model, car.availableDecals[decalIndex]);
			}
			foreach(var tireIndex in carData.unlockedTires)
			{
				DataController.instance.setGarageItemPurchased(car.model, car.availableTires[tireIndex]);
			}
		}
	}

	/// <summary>
	/// Returns what Json.NET produces for the decoded text; fields absent from the JSON keep their
	/// default values.
	/// </summary>
	public static CloudSaveData unserialize(byte[] bytes)
	{
		string jsonData = System.Text.Encoding.UTF8.GetString(bytes);
		return JsonConvert.DeserializeObject<CloudSaveData>(jsonData);
	}
}

// this is container class for the user's stats for specific car
public class CloudCarData
{
	/// <summary>
	/// One entry per car, keyed by model, holding the same per-car values that CarData reads from
	/// DataController.
	/// </summary>
	public string model;
	public bool isPurchased;
	// last selected garage items for the currently selected car, used only to move data from and to the cloud
	public int lastSelectedColor;
	public int lastSelectedTire;
	public int lastSelectedDecal;
	public int maxSpeedUpgradeLevel;
	public int brakingUpgradeLevel;
	public int accelerationUpgradeLevel;
	public int handlingUpgradeLevel;
	public List<int> unlockedColors;
	public List<int> unlockedDecals;
	public List<int> unlockedTires;
}
