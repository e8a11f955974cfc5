/*
 * Moves the camera's own transform to follow the car each LateUpdate, using the CameraSettings
 * entry chosen by slow motion or by the stored camera mode. After a settings change, position,
 * angle and field of view ease in over half a second. Events subscribed in OnEnable reselect
 * settings on camera changes. They also start a 3-second intro sweep of the z offset when the
 * screen timer begins, once until a restart cancels it. Shake coroutines write shakePosition,
 * which LateUpdate adds only when no settings transition is running. Start must run first, since
 * LateUpdate uses carController and containerTransform.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the eased transition that LateUpdate runs after an animated
    /// changeCamera.
    /// </summary>
    private const float animationDuration = .5f;

    public AnimationCurve starterAnimationCurve;
    public Camera cam;

    [System.NonSerialized]
    public CameraSettings currentCameraSettings;
    public CameraSettings[] cameraSettings;

    Transform containerTransform;
    public GameObject skyboxGO;

    Vector3 shakePosition;
    bool wasSlowMotion;
    float animationStart;
    float animationEnd;
    float cameraSpeed;

    CarController carController;
    Vector3 oldCarPosition;
    Vector3 carPosition;
    Vector3 startingPosition;
    Vector3 targetPosition;
    Vector3 targetRotation;

    /// <summary>
    /// Starts at -10 so the intro sweep in animateCarZ moves the camera forward from behind its
    /// target to 0; resetCamera sets it back to -5.
    /// </summary>
    float animationZOffset = -10f;

    public float slowMotionzOffset = -16.2f;
    public float cameraFarLimit;
    public float cameraNearLimit;
    public float cameraHeight = 9.6f;
    public float slowMotionCameraHeight = 180;
    public float cameraAngle = 28f;
    public float slowMotionCameraAngle = 72;

    bool cameraAnimated;
    private IEnumerator cameraEnumerator;

    private static CameraController _instance;

    public static CameraController instance
    {
        get 
        {
            // The lookup runs only while the cached reference is null, so later calls skip the
            // scene search.
            if(_instance == null)
            {
                _instance = GameObject.FindObjectOfType<CameraController>();
            }
            return _instance;
        }
    }

    void OnEnable()
    {
        InGameController.screenTimerBegan += screenTimerBegan;
        GameController.gameRestarted += gameRestarted;
        DataController.cameraChanged += cameraSettingsChanged;
    }

    void OnDisable()
    {
        InGameController.screenTimerBegan -= screenTimerBegan;
        GameController.gameRestarted -= gameRestarted;
        DataController.cameraChanged -= cameraSettingsChanged;
    }

    /// <summary>
    /// Clearing cameraAnimated lets the next screenTimerBegan start the intro sweep again; stopping
    /// the coroutine leaves animationZOffset wherever it had reached.
    /// </summary>
    private void gameRestarted()
    {
        cameraAnimated = false;

        if (this.cameraEnumerator != null)
        {
            StopCoroutine(this.cameraEnumerator);
            this.cameraEnumerator = null;
        }
    }

    private void cameraSettingsChanged()
    {
        changeCamera(true);
    }

    private void changeCamera(bool animate)
    {
        CameraMode cameraMode;
        if(GameController.isSlowMotionActive)
        {
            cameraMode = CameraMode.SLOWMOTION;
        }
        else
        {
            cameraMode = DataController.instance.cameraMode;
        }

        // Every entry is scanned, so if several share the mode the last one wins; with no match
        // the previous selection is kept.
        foreach (CameraSettings cs in cameraSettings)
        {
            if (cs.mode == cameraMode)
            {
                this.currentCameraSettings = cs;
            }
        }

        RenderSettings.fog = this.currentCameraSettings.fog;

        // The skybox is only switched on here; LateUpdate switches it off once the transition ends
        // and fog is off, so it stays visible while the camera eases away.
        if (this.currentCameraSettings.fog)
        {
            this.skyboxGO.SetActive(true);
            this.skyboxGO.GetComponent<MeshRenderer>().material.mainTexture = LevelController.instance.skyboxTexture;
        }

        // A nonzero animationStart is what tells LateUpdate a transition is running; without
        // animation the field of view is applied at once.
        if (animate)
        {
            this.animationStart = Time.time;
            this.animationEnd = this.animationStart + animationDuration;
        }
        else
        {
            this.cam.fieldOfView = currentCameraSettings.fov;
        }

        this.carController.zRotationCameraMultiplier = this.currentCameraSettings.carRotationMultiplier;
    }

    void screenTimerBegan()
    {
        if (!this.cameraAnimated)
        {
            this.cameraEnumerator = animateCarZ();
            StartCoroutine(this.cameraEnumerator);
            this.cameraAnimated = true;
        }
    }

    IEnumerator animateCarZ()
    {
        float zOffsetBegin = this.animationZOffset;
        float begin = Time.time;

        // At 1.5 seconds in, for example, the curve is sampled at 0.5.
        while (Time.time < begin + 3f)
        {
            // The curve is sampled on 0..1 over the 3 seconds, sweeping the offset from where it
            // began down to 0.
            float zOffsetEaser = starterAnimationCurve.Evaluate(((Time.time - begin) / 3f));
            this.animationZOffset = Mathf.Lerp(zOffsetBegin, 0f, zOffsetEaser);
            yield return null;
        }

        // The loop can exit before the curve reaches 1, so the offset is set exactly to 0.
        this.animationZOffset = 0f;
        this.cameraEnumerator = null;
    }

    public void shakeCamera(float carSpeed)
    {
        // Both values scale with speed: at 80 the ratio is 0.5, giving intensity 0.5 and a
        // duration clamped to 0.4; at 20 they are 0.125 and 0.2.
        float intensity = Mathf.Clamp(carSpeed / 160f, .1f, 1f);
        float duration = Mathf.Clamp(carSpeed / 160f, .2f, .4f);
		StartCoroutine(shakeCameraAnim(intensity, duration));
    }

    public IEnumerator shakeCameraAnim(float intensity, float duration)
    {
        float endTime = Time.time + duration;
        while(Time.time < endTime)
        {
			Vector3 startPos = this.shakePosition;
            // Each 0.04-second segment picks a new random x and y offset of up to 0.2 times the
            // intensity.
            Vector3 endPos = new Vector3(UnityEngine.Random.Range(-.2f, .2f) * intensity, UnityEngine.Random.Range(-.2f, .2f) * intensity, 0f);
            float innerEndTime = Time.time + .04f;
            while (Time.time < innerEndTime)
			{
                this.shakePosition = Vector3.Lerp (startPos, endPos, (innerEndTime - Time.time) / .04f);
                yield return new WaitForEndOfFrame();
			}
		}

		// Clears the offset so no displacement remains once shaking stops.
		this.shakePosition = Vector3.zero;
    }

    void Start()
    {
        this.carController = CarController.instance;

        changeCamera(false);

        // A mask of 0 means no layer can receive mouse events from this camera.
        cam.eventMask = 0;

        this.containerTransform = this.transform;
        this.startingPosition = this.containerTransform.position;
    }

    public void resetCamera()
    {
        this.containerTransform.position = this.startingPosition;
        this.animationZOffset = -5f;
    }

    void LateUpdate()
    {
        // These limits are computed before the game-status check, so they track the container even
        // outside play.
        this.cameraFarLimit = this.containerTransform.position.z + 100;
        this.cameraNearLimit = this.containerTransform.position.z - 7;

        if (GameController.gameStatus != GameStatus.INGAME && GameController.gameStatus != GameStatus.STARTING)
            return;

        if(GameController.carStatus != CarStatus.CRASHED)
        {
            this.carPosition = this.carController.getPosition();
            // The car's z velocity in units per second, kept so it can be reused after a crash.
            this.cameraSpeed = (this.carPosition.z - this.oldCarPosition.z) / Time.deltaTime;
            this.oldCarPosition = this.carController.getPosition();
        }
        else
        {
            // While crashed, the followed position is extrapolated at the last speed, so the
            // camera keeps drifting forward.
            this.carPosition += this.cameraSpeed * Time.deltaTime * Vector3.forward;
        }

        // A change in slow motion triggers an animated reselect, which picks the SLOWMOTION entry
        // or returns to the stored mode.
        if(GameController.isSlowMotionActive != this.wasSlowMotion)
        {
            this.wasSlowMotion = GameController.isSlowMotionActive;
            this.cameraSettingsChanged();
        }

        if(this.currentCameraSettings.fixedX)
        {
            this.targetPosition.x = 0f;
        }
        else
        {
            this.targetPosition.x = this.carPosition.x;
        }

        if(this.currentCameraSettings.carDependentPosition)
        {
            this.targetPosition.y = this.currentCameraSettings.height + this.carController.cameraOffsetY;
            this.targetPosition.z = this.carPosition.z + this.carController.cameraOffsetZ + this.currentCameraSettings.offsetZ + this.animationZOffset;
        }
        else
        {
            this.targetPosition.y = this.currentCameraSettings.height;
            this.targetPosition.z = this.carPosition.z + this.currentCameraSettings.offsetZ + this.animationZOffset;
        }

        if(this.currentCameraSettings.fixedAngle)
        {
            this.targetRotation = new Vector3(this.currentCameraSettings.angle, 0f, 0f);
        }
        else
        {
            // The angle drops as speed rises: with angle 28 and speed 110 it is 28 - 60 * 0.0166 =
            // 27.004, clamped to 25.5..28.
            this.targetRotation = new Vector3(Mathf.Clamp(this.currentCameraSettings.angle - (CarController.instance.currentSpeed - 50f) * .0166f, 25.5f, 28f), 0f, 0f);
        }

        // The lerp factor rises from 0 to 1 over the half-second window, but each frame starts
        // from the current values, so the camera closes in faster than linearly; shake is ignored
        // meanwhile.
        if(this.animationStart != 0)
        {
            this.containerTransform.position = Vector3.Lerp(this.containerTransform.position, targetPosition, (Time.time - this.animationStart) / animationDuration);
            this.containerTransform.eulerAngles = Vector3.Lerp(this.containerTransform.eulerAngles, targetRotation, (Time.time - this.animationStart) / animationDuration);
            this.cam.fieldOfView = Mathf.Lerp(this.cam.fieldOfView, this.currentCameraSettings.fov, (Time.time - this.animationStart) / animationDuration);
        }
        else
        {
            this.containerTransform.position = this.targetPosition + this.shakePosition;

            if(this.currentCameraSettings.fixedAngle)
            {
                this.containerTransform.eulerAngles = this.targetRotation;
            }
            else
            {
                this.containerTransform.eulerAngles = Vector3.Lerp(this.containerTransform.eulerAngles, targetRotation, Time.deltaTime * 5f);
            }
        }

        // When idle, animationEnd is 0, so this runs every frame and keeps both times at 0.
        if (this.animationEnd < Time.time)
        {
            this.animationStart = 0f;
            this.animationEnd = 0f;

            if(!this.currentCameraSettings.fog)
            {
                this.skyboxGO.SetActive(false);
            }
        }
    }
}
