// The game's enums. Values stored as ints in prefs (ControlMode, AccelerationMode, CameraMode) keep
// their first member as the stored default, so renumbering them changes what saved settings mean.

public enum GameStatus
{
	STARTING,
	INGAME,
	PAUSED,
	GAMEOVER
}

public enum CarStatus
{
	NORMAL,
	SMALL_HIT,
	BLINKING,
	CRASHED
}

public enum CollisionType
{
	NONE,
	FRONT,
	BACK,
	LEFT,
	RIGHT
}

/// <summary>
/// The first three are the player's choices in the settings; ORBIT and SLOWMOTION are presets the
/// game switches to itself.
/// </summary>
public enum CameraMode
{
	BACK,
	HOOD,
	TOP,
	ORBIT,
	SLOWMOTION
}

/// <summary>
/// The garage camera's views; the menu opens on the play-now view.
/// </summary>
public enum CameraType
{
	PLAYNOW,
	GARAGE,
	PICKER,
	TIRE,
	PLATE
}

public enum AudioType
{
	UI_CLICK,
	UI_POPUP,
	UI_CLOCK,
	UI_HIGHSCORE,
	COIN_COUNTING,
	CRASH,
	HIT,
	SKID,
	MUZZLE,
	NEAR_PASS,
	HORN
}

/// <summary>
/// GYRO is the default and the mode that gets the controls tutorial.
/// </summary>
public enum ControlMode
{
	GYRO,
	BUTTONS,
	STEERING_WHEEL,
	JOYSTICK
}

public enum AccelerationMode
{
	MANUEL,
	AUTO
}

public enum PopupButtonColor
{
	YELLOW,
	GRAY
}

/// <summary>
/// Set on the AI car prefabs; no script reads a value of it yet.
/// </summary>
public enum AIType
{
}

/// <summary>
/// Set on the road triggers where a dark stretch starts and ends; LevelController reads it.
/// </summary>
public enum TriggerType
{
	DARK_ZONE,
	LIGHT_ZONE
}

public enum GameType
{
	STANDARD,
	TIME_ATTACK,
	FREE_RIDE
}

public enum LaneType
{
	ONE_WAY,
	TWOLANES
}
