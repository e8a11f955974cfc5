using UnityEngine;

/// <summary>
/// The garage (car select): shows one car at a time with its colour, decal, tires and plate. The
/// shown car becomes the player's car only through the select click; until then it is an
/// unconfirmed choice that cancel drops.
/// </summary>
public class GarageController : MonoBehaviour
{
	public GameObject containerGO;
	public GameObject bottomMenuGO;
	public Transform carContainer;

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
	}
}
