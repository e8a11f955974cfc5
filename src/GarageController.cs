using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// The garage (car select): shows one car at a time with its colour, decal, tires and plate. The
/// shown car becomes the player's car only through the select click; until then it is an
/// unconfirmed choice that cancel drops. Previous and next browse the cars; a car not owned is
/// bought here, an owned one upgraded, and the bottom menu buys and chooses its colour, decal and tires.
/// </summary>
public class GarageController : MonoBehaviour
{
	public GameObject containerGO;
	public GameObject bottomMenuGO;
	public Transform carContainer;

	public Text carNameLabel;
	public Text priceLabel;
	public GameObject buyButtonGO;
	public GameObject ownedGO;
	public GameObject upgradesGO;
	public Text maxSpeedLabel;
	public Text accelerationLabel;
	public Text handlingLabel;
	public Text brakingLabel;
	public Text upgradeMaxSpeedPriceLabel;
	public Text upgradeAccelerationPriceLabel;
	public Text upgradeHandlingPriceLabel;
	public Text upgradeBrakingPriceLabel;

	/// <summary>
	/// One price label per slot of the bottom menu, each on its slot's button; a car shows as many
	/// slots as it has items.
	/// </summary>
	public Text[] colorPriceLabels;
	public Text[] decalPriceLabels;
	public Text[] tirePriceLabels;

	public delegate void bottomMenuExpandedDelegate(bool isExpanded);
	public static event bottomMenuExpandedDelegate bottomMenuExpanded;

	/// <summary>
	/// Set while the player drags a scroller of the garage, so the garage camera does not orbit
	/// with the same touch.
	/// </summary>
	public static bool isScrollerDragging = false;

	/// <summary>
	/// The on-screen keyboard of the plate edit; null while it is closed.
	/// </summary>
	public static TouchScreenKeyboard keyboard;

	private CarController carController;
	private string shownCarModel;

	private static GarageController _instance;
	public static GarageController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<GarageController>();
			}
			return _instance;
		}
	}

	private CarData shownCar
	{
		get
		{
			return ApplicationController.getCarWithModel(shownCarModel);
		}
	}

	private string lastSelectedCarModel
	{
		get
		{
			return ApplicationController.instance.cars[DataController.instance.lastSelectedCarIndex].model;
		}
	}

	void OnEnable()
	{
		PlateCollider.plateClicked += plateClicked;
	}
	void OnDisable()
	{
		PlateCollider.plateClicked -= plateClicked;
	}

	void Update()
	{
		// The plate is written once the player is done typing.
		if (keyboard != null && keyboard.done)
		{
			carController.setPlate(keyboard.text);
			keyboard = null;
		}
	}

	public void display()
	{
		MenuController.menuState = MenuState.CARSELECT;
		containerGO.SetActive(true);
		if (shownCarModel != lastSelectedCarModel)
		{
			displayCarModel(lastSelectedCarModel);
		}
	}

	public void hide()
	{
		containerGO.SetActive(false);
	}

	/// <summary>
	/// Replaces the shown car with the prefab of this model (the low-detail one at quality 0, as in
	/// the race), dressed in its last selected colour, decal and tires and its plate.
	/// </summary>
	public void displayCarModel(string model)
	{
		if (carController != null)
		{
			Destroy(carController.gameObject);
		}

		string carPath;
		if (DataController.instance.qualityLevel > 0)
			carPath = "Cars/" + model;
		else
			carPath = "Cars/" + model + "_low";

		GameObject carGO = Instantiate(Resources.Load(carPath) as GameObject) as GameObject;
		carGO.transform.parent = carContainer;
		carGO.transform.localPosition = Vector3.zero;
		carGO.transform.localRotation = Quaternion.identity;
		carController = carGO.GetComponent<CarController>();
		shownCarModel = model;

		carController.setColor(carController.carData.lastSelectedColor);
		carController.setDecal(carController.carData.lastSelectedDecal);
		carController.setTires(carController.carData.lastSelectedTire);
		carController.setPlate(carController.plate);
		updateLabels();
	}

	/// <summary>
	/// Shows the name, the price (or that the car is owned, or the hours left of a free car), the
	/// upgraded stats with the upgrade prices of an owned car, and the prices of the car's items.
	/// </summary>
	private void updateLabels()
	{
		CarData car = shownCar;
		int hoursLeft = DataController.instance.hoursLeftForFreeCar(car.model);
		carNameLabel.text = car.model;
		priceLabel.text = hoursLeft > 0 ? ScriptLocalization.freecardescription.Replace("%1", hoursLeft.ToString()) : car.price.ToString();
		priceLabel.gameObject.SetActive(hoursLeft > 0 || !car.isPurchased);
		buyButtonGO.SetActive(!car.isPurchased);
		ownedGO.SetActive(car.isPurchased && hoursLeft == 0);
		upgradesGO.SetActive(car.isPurchased);

		maxSpeedLabel.text = ScriptLocalization.maxspeed + ": " + Mathf.RoundToInt(car.upgradedMaxSpeed);
		accelerationLabel.text = ScriptLocalization.acceleration + ": " + Mathf.RoundToInt(car.upgradedAcceleration);
		handlingLabel.text = ScriptLocalization.handling + ": " + Mathf.RoundToInt(car.upgradedHandling);
		brakingLabel.text = ScriptLocalization.braking + ": " + Mathf.RoundToInt(car.upgradedBraking);
		upgradeMaxSpeedPriceLabel.text = upgradePriceText(car.maxSpeedUpgradeLevel, car.maxSpeedMaxUpgrades, car.upgradeMaxSpeedPrice);
		upgradeAccelerationPriceLabel.text = upgradePriceText(car.accelerationUpgradeLevel, car.accelerationMaxUpgrades, car.upgradeAccelerationPrice);
		upgradeHandlingPriceLabel.text = upgradePriceText(car.handlingUpgradeLevel, car.handlingMaxUpgrades, car.upgradeHandlingPrice);
		upgradeBrakingPriceLabel.text = upgradePriceText(car.brakingUpgradeLevel, car.brakingMaxUpgrades, car.upgradeBrakingPrice);

		updateItemLabels(colorPriceLabels, car.availableColors);
		updateItemLabels(decalPriceLabels, car.availableDecals);
		updateItemLabels(tirePriceLabels, car.availableTires);
	}

	private string upgradePriceText(int level, int maxUpgrades, int price)
	{
		return level < maxUpgrades ? price.ToString() : ScriptLocalization.maxreached;
	}

	private void updateItemLabels(Text[] labels, GarageItem[] items)
	{
		for (int i = 0; i < labels.Length; i++)
		{
			labels[i].transform.parent.gameObject.SetActive(i < items.Length);
			if (i < items.Length)
			{
				if (DataController.instance.isGarageItemPurchased(shownCarModel, items[i]))
					labels[i].text = "";
				else if (items[i].price == 0)
					labels[i].text = ScriptLocalization.free;
				else
					labels[i].text = items[i].price.ToString();
			}
		}
	}

	public void buttonPreviousClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		int count = ApplicationController.instance.cars.Count;
		displayCarModel(ApplicationController.instance.cars[(shownCar.index + count - 1) % count].model);
	}

	public void buttonNextClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		int count = ApplicationController.instance.cars.Count;
		displayCarModel(ApplicationController.instance.cars[(shownCar.index + 1) % count].model);
	}

	/// <summary>
	/// Buys the shown car with coins; with too few, a popup tells so and nothing changes.
	/// </summary>
	public void buttonBuyClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		CarData car = shownCar;
		if (!hasCoinsFor(car.price, ScriptLocalization.notenoughcoinsforitem))
		{
			return;
		}
		DataController.instance.removeCoins(car.price);
		car.isPurchased = true;
		updateLabels();
	}

	public void buttonUpgradeMaxSpeedClicked()
	{
		CarData car = shownCar;
		if (canUpgrade(car.maxSpeedUpgradeLevel, car.maxSpeedMaxUpgrades, car.upgradeMaxSpeedPrice))
		{
			car.increaseMaxSpeedUpgradeLevel();
			updateLabels();
		}
	}

	public void buttonUpgradeAccelerationClicked()
	{
		CarData car = shownCar;
		if (canUpgrade(car.accelerationUpgradeLevel, car.accelerationMaxUpgrades, car.upgradeAccelerationPrice))
		{
			car.increaseAccelerationUpgradeLevel();
			updateLabels();
		}
	}

	public void buttonUpgradeHandlingClicked()
	{
		CarData car = shownCar;
		if (canUpgrade(car.handlingUpgradeLevel, car.handlingMaxUpgrades, car.upgradeHandlingPrice))
		{
			car.increaseHandlingUpgradeLevel();
			updateLabels();
		}
	}

	public void buttonUpgradeBrakingClicked()
	{
		CarData car = shownCar;
		if (canUpgrade(car.brakingUpgradeLevel, car.brakingMaxUpgrades, car.upgradeBrakingPrice))
		{
			car.increaseBrakingUpgradeLevel();
			updateLabels();
		}
	}

	/// <summary>
	/// Takes the upgrade's price unless the stat is at its maximum or the coins are too few.
	/// </summary>
	private bool canUpgrade(int level, int maxUpgrades, int price)
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		if (level >= maxUpgrades || !hasCoinsFor(price, ScriptLocalization.notenoughcoinsforupgrade))
		{
			return false;
		}
		DataController.instance.removeCoins(price);
		return true;
	}

	private bool hasCoinsFor(int price, string message)
	{
		if (DataController.instance.coins >= price)
		{
			return true;
		}
		PopupController.display(ScriptLocalization.error, message);
		PopupController.addButton(ScriptLocalization.ok, null, PopupButtonColor.YELLOW);
		return false;
	}

	public void buttonColorClicked(int index)
	{
		CarColor color = shownCar.availableColors[index];
		if (buyItem(color))
		{
			carController.setColor(color);
			shownCar.lastSelectedColor = color;
		}
	}

	public void buttonDecalClicked(int index)
	{
		CarDecal decal = shownCar.availableDecals[index];
		if (buyItem(decal))
		{
			carController.setDecal(decal);
			shownCar.lastSelectedDecal = decal;
		}
	}

	public void buttonTireClicked(int index)
	{
		CarTire tire = shownCar.availableTires[index];
		if (buyItem(tire))
		{
			carController.setTires(tire);
			shownCar.lastSelectedTire = tire;
			GarageCameraController.instance.setCameraType(CameraType.TIRE);
		}
	}

	/// <summary>
	/// An item the shown car does not own yet is bought with coins first; false when the coins are
	/// too few.
	/// </summary>
	private bool buyItem(GarageItem item)
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		if (DataController.instance.isGarageItemPurchased(shownCarModel, item))
		{
			return true;
		}
		if (!hasCoinsFor(item.price, ScriptLocalization.notenoughcoinsforitem))
		{
			return false;
		}
		DataController.instance.removeCoins(item.price);
		DataController.instance.setGarageItemPurchased(shownCarModel, item);
		updateLabels();
		return true;
	}

	/// <summary>
	/// Drops an unconfirmed choice: the last selected car is shown again.
	/// </summary>
	public void buttonCancelClicked()
	{
		if (shownCarModel != lastSelectedCarModel)
		{
			displayCarModel(lastSelectedCarModel);
		}
	}

	/// <summary>
	/// Only an owned car can be selected; it becomes the race car and the garage's car from now on.
	/// </summary>
	public void buttonSelectClicked()
	{
		CarData car = ApplicationController.getCarWithModel(shownCarModel);
		if (!car.isPurchased)
		{
			return;
		}
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		ApplicationController.selectedCar = car.model;
		DataController.instance.lastSelectedCarIndex = car.index;
		MenuController.instance.hideActiveScreen();
		MenuController.menuState = MenuState.LEVELSELECT;
		MenuController.instance.displayActiveScreen();
	}

	public void buttonBottomMenuClicked()
	{
		MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
		bool isExpanded = !bottomMenuGO.activeSelf;
		bottomMenuGO.SetActive(isExpanded);
		if (bottomMenuExpanded != null)
		{
			bottomMenuExpanded(isExpanded);
		}
	}

	/// <summary>
	/// Opens the keyboard with the shown car's plate; a second click while it is open does nothing.
	/// </summary>
	private void plateClicked()
	{
		if (keyboard != null)
		{
			return;
		}
		keyboard = TouchScreenKeyboard.Open(carController.plate);
		GarageCameraController.instance.setCameraType(CameraType.PLATE);
	}
}
