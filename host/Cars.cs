// The cars as the inspector holds them on ApplicationController.cars. golf_r4 comes first: lastSelectedCarIndex starts
// at 0 and DataController.isCarPurchased counts golf_r4 as owned, so a new player has it (its price still sets its
// upgrade prices). mustang_gt is the starter pack's car (settings.json), audi_r8 the pass-code free car.
// Decal folder "0" is no decal; the races use the "lowpoly" tires (CarData.lowPolyTires), the garage these.
using System.Collections.Generic;
using UnityEngine;

public static class Cars
{
	public static readonly string[] models = { "golf_r4", "viper_gts", "audi_r8", "mustang_gt" };

	public static List<CarData> list()
	{
		return new List<CarData>
		{
			car("golf_r4", 10000, false, 140f, 60f, 80f, 12f, 5, 1, 0f,
				colors(500, Color.white, Color.red, new Color(0.1f, 0.3f, 0.9f), Color.black), decals(1000, "0", "stripes"), tires(1500, "stock", "sport")),
			car("viper_gts", 45000, false, 170f, 75f, 90f, 16f, 6, 2, 0.1f,
				colors(1000, Color.red, Color.yellow, Color.black, new Color(0.1f, 0.3f, 0.9f)), decals(2000, "0", "stripes", "flames"), tires(3000, "stock", "sport", "chrome")),
			car("audi_r8", 80000, true, 190f, 85f, 100f, 20f, 6, 3, 0.2f,
				colors(2000, Color.white, Color.black, new Color(0.6f, 0.6f, 0.6f)), decals(3000, "0", "stripes", "flames"), tires(4000, "stock", "sport", "chrome")),
			car("mustang_gt", 60000, true, 180f, 70f, 95f, 18f, 6, 4, -0.1f,
				colors(1500, new Color(1f, 0.5f, 0f), Color.black, Color.white, Color.red), decals(2500, "0", "stripes"), tires(3500, "stock", "chrome")),
		};
	}

	private static CarData car(string model, int price, bool extraLife, float maxSpeed, float braking, float handling, float acceleration,
		int maxUpgrades, int engineSound, float pitch, CarColor[] colors, CarDecal[] decals, CarTire[] tires)
	{
		return new CarData
		{
			model = model, price = price, hasExtraLife = extraLife,
			maxSpeed = maxSpeed, braking = braking, handling = handling, acceleration = acceleration,
			maxSpeedMaxUpgrades = maxUpgrades, brakingMaxUpgrades = maxUpgrades, handlingMaxUpgrades = maxUpgrades, accelerationMaxUpgrades = maxUpgrades,
			engineSoundID = engineSound, enginePitchModifier = pitch,
			availableColors = colors, availableDecals = decals, availableTires = tires
		};
	}

	private static CarColor[] colors(int price, params Color[] colors)
	{
		return priced(System.Array.ConvertAll(colors, c => new CarColor { color = c }), price);
	}

	private static CarDecal[] decals(int price, params string[] folders)
	{
		return priced(System.Array.ConvertAll(folders, f => new CarDecal { folder = f }), price);
	}

	private static CarTire[] tires(int price, params string[] folders)
	{
		return priced(System.Array.ConvertAll(folders, f => new CarTire { folder = f }), price);
	}

	// The first item of each kind is the car's own and free; the others cost the price given.
	private static T[] priced<T>(T[] items, int price) where T : GarageItem
	{
		for (int i = 1; i < items.Length; i++)
		{
			items[i].price = price;
		}
		return items;
	}
}
