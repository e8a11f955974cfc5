using UnityEngine;

/// <summary>
/// Reads the player's controls in a race: the pedals, the steering for the chosen control mode,
/// and the HUD buttons, which it passes on as events.
/// </summary>
public class InputController : MonoBehaviour
{
	/// <summary>
	/// A drag over this share of the screen width turns the wheel or the stick fully.
	/// </summary>
	private const float fullDragShare = 0.15f;

	public delegate void slowmotionPressedHandler();
	public static event slowmotionPressedHandler slowmotionPressed;

	public delegate void pausePressedHandler();
	public static event pausePressedHandler pausePressed;

	public delegate void resumePressedHandler();
	public static event resumePressedHandler resumePressed;

	public delegate void settingsPressedHandler();
	public static event settingsPressedHandler settingsPressed;

	public delegate void restartPressedHandler();
	public static event restartPressedHandler restartPressed;

	public delegate void homePressedHandler();
	public static event homePressedHandler homePressed;

	public delegate void highScoresPressedHandler();
	public static event highScoresPressedHandler highScoresPressed;

	public static bool isGasPressed = false;
	public static bool isBrakePressed = false;

	/// <summary>
	/// -1 is full left, 1 full right.
	/// </summary>
	public static float steeringAngle = 0f;

	public static InputController instance { get; private set; }

	// The steering widgets; only the one for the current control mode is shown.
	public GameObject steerButtonsGO;
	public GameObject steeringWheelGO;
	public GameObject joystickGO;

	[System.NonSerialized]
	public ControlMode controlMode;

	private AccelerationMode accelerationMode;
	private bool isLeftPressed;
	private bool isRightPressed;
	private float dragX;

	void Awake ()
	{
		instance = this;
		isGasPressed = false;
		isBrakePressed = false;
		steeringAngle = 0f;
		controlMode = DataController.instance.controlMode;
		accelerationMode = DataController.instance.accelerationMode;
		showSteeringWidget();
	}

	void OnEnable ()
	{
		DataController.controlChanged += controlChanged;
		DataController.accelerationChanged += accelerationChanged;
	}

	void OnDisable ()
	{
		DataController.controlChanged -= controlChanged;
		DataController.accelerationChanged -= accelerationChanged;
	}

	private void controlChanged ()
	{
		controlMode = DataController.instance.controlMode;
		isLeftPressed = false;
		isRightPressed = false;
		dragX = 0f;
		showSteeringWidget();
	}

	/// <summary>
	/// The gas starts released in either mode; in AUTO, Update turns it on again.
	/// </summary>
	private void accelerationChanged ()
	{
		accelerationMode = DataController.instance.accelerationMode;
		isGasPressed = false;
	}

	private void showSteeringWidget ()
	{
		steerButtonsGO.SetActive(controlMode == ControlMode.BUTTONS);
		steeringWheelGO.SetActive(controlMode == ControlMode.STEERING_WHEEL);
		joystickGO.SetActive(controlMode == ControlMode.JOYSTICK);
	}

	void Update ()
	{
		if (controlMode == ControlMode.GYRO)
		{
			// Example: at sensitivity 6, tilting by 0.1 steers 0.6; 1/6 or more is full lock.
			steeringAngle = Mathf.Clamp(Input.acceleration.x * DataController.instance.sensitivity, -1f, 1f);
		}
		else if (controlMode == ControlMode.BUTTONS)
		{
			steeringAngle = 0f;
			if (isLeftPressed)
				steeringAngle -= 1f;
			if (isRightPressed)
				steeringAngle += 1f;
		}
		else
		{
			steeringAngle = readDrag();
		}

		if (accelerationMode == AccelerationMode.AUTO)
			isGasPressed = !isBrakePressed;
	}

	/// <summary>
	/// The wheel and the stick sit on the left half of the screen, the pedals on the right. A
	/// touch on the left half steers by how far it has been dragged sideways; when it lifts, the
	/// wheel or stick springs back to the middle.
	/// </summary>
	private float readDrag ()
	{
		bool isDragging = false;
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			if (touch.position.x < Screen.width * 0.5f)
			{
				dragX += touch.deltaPosition.x;
				isDragging = true;
				break;
			}
		}

		if (!isDragging)
			dragX = 0f;

		float fullDrag = Mathf.Max(1f, Screen.width * fullDragShare);
		dragX = Mathf.Clamp(dragX, -fullDrag, fullDrag);
		return dragX / fullDrag;
	}

	#region Pedals and steer buttons
	public void buttonGasPressed ()
	{
		isGasPressed = true;
	}

	public void buttonGasReleased ()
	{
		isGasPressed = false;
	}

	public void buttonBrakePressed ()
	{
		isBrakePressed = true;
	}

	public void buttonBrakeReleased ()
	{
		isBrakePressed = false;
	}

	public void buttonLeftPressed ()
	{
		isLeftPressed = true;
	}

	public void buttonLeftReleased ()
	{
		isLeftPressed = false;
	}

	public void buttonRightPressed ()
	{
		isRightPressed = true;
	}

	public void buttonRightReleased ()
	{
		isRightPressed = false;
	}
	#endregion

	#region HUD buttons
	public void buttonSlowmotionClicked ()
	{
		if (slowmotionPressed != null)
			slowmotionPressed();
	}

	public void buttonPauseClicked ()
	{
		if (pausePressed != null)
			pausePressed();
	}

	public void buttonResumeClicked ()
	{
		if (resumePressed != null)
			resumePressed();
	}

	public void buttonSettingsClicked ()
	{
		if (settingsPressed != null)
			settingsPressed();
	}

	public void buttonRestartClicked ()
	{
		if (restartPressed != null)
			restartPressed();
	}

	public void buttonHomeClicked ()
	{
		if (homePressed != null)
			homePressed();
	}

	public void buttonHighScoresClicked ()
	{
		if (highScoresPressed != null)
			highScoresPressed();
	}
	#endregion
}
