/*
 * Controls the player's car. It applies body shader, colour, decal and tires, and when the scene
 * starts in game it sets up sound, skid marks, muzzle effects and flares, then tells
 * GameController the car is ready. Each frame Update reads brake, gas and steering from
 * InputController, changes currentSpeed, picks a gear and RPM, tilts and moves the transform,
 * clamps it to the road, and drives skids, engine pitch and score. AI collision callbacks and the
 * blinking invulnerable period read and write the static GameController.carStatus, which decides
 * what Update does next. Car stats are looked up lazily by model, so model must be set before any
 * stat is read.
 */
using UnityEngine;
using System.Collections;

public class CarController : MonoBehaviour {

	public string model;
	private CarData _carData;
	/// <summary>
	/// Looked up from ApplicationController by model on first access and cached afterwards, so
	/// changing model later does not refresh it.
	/// </summary>
	public CarData carData{
		get{
			if(_carData == null){
				_carData = ApplicationController.getCarWithModel(model);
			}
			return _carData;
		}
	}

	private CachedCarData _cachedCarData;

	/// <summary>
	/// Built once from the model's CarData and cached. Update reads the upgraded acceleration,
	/// braking, max speed and engine pitch values from this object rather than from carData.
	/// </summary>
	public CachedCarData cachedCarData{
		get{
			if(_cachedCarData == null){
				CarData carData = ApplicationController.getCarWithModel(model);
				_cachedCarData = new CachedCarData(carData);
			}
			return _cachedCarData;
		}
	}

	public Shader bodyShader;
	public Shader bodyWithDecalShader;
	public Transform[] muzzleContainers;
	public Transform[] tireContainers;
	public Transform[] tires;

	/// <summary>
	/// Written by setTires as the world height of the last tire it creates. Update pins every tire
	/// to this height each frame.
	/// </summary>
	public float originalTireHeight;
	public Transform lightProbeAnchor;

    public GameObject muzzlePrefab;
    public ParticleSystem[] muzzleParticleSystems;

    private Transform carTransform;
	public Transform plateTransform;
	public Transform shadowGameTransform;
	public Transform shadowGarageTransform;

	private bool colliderEnabled = true;
	
	/// <summary>
	/// Half extents of the car's footprint. They feed the road-edge clamp, the AI contact offsets,
	/// rect and the editor gizmo.
	/// </summary>
	public float halfWidth;
	public float halfLength;
    public float cameraOffsetZ;
    public float cameraOffsetY;

	private bool inGame;
	
	private MeshRenderer[] renderers;
	/// <summary>
	/// Blink timing used while carStatus is BLINKING. Visibility toggles once more than 0.1 s has
	/// passed since the last toggle, and the car becomes vulnerable again after 1 s in total.
	/// </summary>
	private float singleblinkDuration = 0.1f;
	private float invulnerableDuration = 1f;
	private float currentBlinkDuration;
	private float totalBlinkDuration;
	[HideInInspector]
	public bool hasExtraLife = true;

	/// <summary>
	/// Floor speed for braking and the speed that reset and realign restore.
	/// </summary>
	private float baseSpeed = 25f;
	[HideInInspector]
	public float speedFactor = 0.52f;
	[System.NonSerialized]
	public float currentSpeed = 25f;
	private float currentRPM = 0f;
    private float maxRPM = 3000f;
	
	private SoundController soundController;

	private TrailRenderer skidRightTrail;
	private ParticleSystem skidRightSmoke;
	private ParticleSystem skidLeftSmoke;
	private TrailRenderer skidLeftTrail;
	
	private bool skidRightEnabled;
	private bool skidLeftEnabled;
	private bool skidBrakeEnabled;
	private bool isSkidding;
	
	[HideInInspector]
	public float totalGasDuration;
	[HideInInspector]
	public float maxGasDuration;
	[HideInInspector]
	public float currentStrafeSpeed;
	
	/// <summary>
	/// Property ID looked up once, so turnStopsOn and turnStopsOff can set the stop-light value
	/// without a string lookup each call.
	/// </summary>
	private int stopsFloatID = Shader.PropertyToID("_On");

    public Renderer stopsRenderer;
	public GameObject skidMark;

    private int currentGear = 1;
	private bool isChangingGear;

	/// <summary>
	/// Lets a road-edge hit fire only once per excursion. checkRoadCollission clears it on contact
	/// and sets it again once the car is 0.25 back inside the edge.
	/// </summary>
	private bool canHitRoadSide = true;
	private float roadWidth = 7f;

	/// <summary>
	/// Largest absolute x the car's centre may reach. It is set in prepareForGame as roadWidth
	/// minus halfWidth.
	/// </summary>
	private float availableRoadWidth;
	private float shadowXOffset;
	
	public float steeringAngle;
	private float xRotationSpeed;
	private float zRotationConstant = 4f;
    private float yanaYatmaSmooth = 10f;
    private float yRotationSpeed;
	private float zRotationSpeed;
	private float xRotationAngle;
    private float yRotationAngle;
    private float zRotationAngle;
	
	private float xRotationFactor = 3.15f;
    private float yRotationFactor = 0.035f;
    private float zRotationFactor = 0.05f;
	public float zRotationCameraMultiplier = 1f;
	
    private float yRotationConstant = 3f;
	
	/// <summary>
	/// Lower speed bound of each gear, indexed by gear number, used by rpmForSpeed. Update's shift
	/// thresholds repeat 50, 75, 102, 130, 150 and 175 as literals, so a change here must also be
	/// made there.
	/// </summary>
	private float[] speedAtGears = new float[] {
		0f, // N
		25f, 50f, 75f, 102f, 130f, 150f, 175f // 1,2,3,4,5,6,7
	};
	
	int layerOfAI_BACK;
	int layerOfAI_FRONT;
	int layerOfAI_LEFT;
	int layerOfAI_RIGHT;
	
	int layerOfEXTRA_TIME;
	int layerOfEXTRA_TILECOLLIDER;
	
	Quaternion targetRotation;
	Quaternion bodyTargetRotation;
	private GameFlareController gameFlareController;

	static CarController _instance;

	/// <summary>
	/// Falls back to FindObjectOfType whenever the cached reference compares equal to null. Unity's
	/// null check is also true for a destroyed object, so a later access searches the scene again.
	/// </summary>
	public static CarController instance{
		get{
			if(_instance == null)
				_instance = FindObjectOfType<CarController>();
			
			return _instance;
		}
	}

	/// <summary>
	/// The plate text is not stored on this component. It is read from and written to
	/// DataController under the current model.
	/// </summary>
	public string plate{
		get{
			return DataController.instance.getPlateForCar(model);
		}
		set{
			DataController.instance.setPlateForCar(model, value);

		}
	}
	#region APPEARANCE
    /// <summary>
    /// A folder value of "0" selects the plain body shader. Any other value switches to the decal
    /// shader and loads the texture from Resources at Decals/&lt;folder&gt;/decal.
    /// Renderer.material gives this renderer its own material instance, so other cars sharing the
    /// asset are not affected.
    /// </summary>
    public void setDecal(CarDecal decal)
    {
        if (decal.folder == "0")
        {
			GetComponent<Renderer>().material.shader = bodyShader;
        }
        else
        {
			GetComponent<Renderer>().material.shader = bodyWithDecalShader;
			GetComponent<Renderer>().material.SetTexture("_DecalTex", Resources.Load("Decals/" + decal.folder + "/decal") as Texture2D);
        }
    }

    /// <summary>
    /// LevelController.instance is non-null inside a level, and there the colour first passes
    /// through adjustedColor. Otherwise, such as outside a level, the raw colour is applied.
    /// </summary>
    public void setColor(CarColor color)
    {
        if (LevelController.instance != null)
        {
			GetComponent<Renderer>().material.color = LevelController.instance.adjustedColor(color.color);
        }
        else
        {
			GetComponent<Renderer>().material.color = color.color;
        }
    }

	/// <summary>
	/// The low-poly model_low variant is chosen only when qualityLevel is 0 or less and the folder
	/// is "lowpoly". Every other combination loads the regular model from
	/// Tires/&lt;folder&gt;/model.
	/// </summary>
	public void setTires(CarTire tire)
	{
		string path;
		if (DataController.instance.qualityLevel > 0 || !tire.folder.Equals("lowpoly"))
		{
			path = "Tires/" + tire.folder + "/model";
		}
		else
		{
			path = "Tires/" + tire.folder + "/model_low";
		}
		
		GameObject prefab = Resources.Load(path) as GameObject;
		
		// Fixed at four entries, so tireContainers must not hold more than four. Update also
		// indexes four tires and four containers.
		tires = new Transform[4];
		
		for(int i=0; i < tireContainers.Length; i++)
		{
			Transform tireContainer = tireContainers[i];
			
			// Iterates from the last child down so that removing a child does not shift the
			// indices still to be visited.
			for (int j=tireContainer.childCount-1; j >= 0; j--)
			{
				Destroy(tireContainer.GetChild(j).gameObject);
			}
			GameObject instanceTire = Instantiate(prefab) as GameObject;
			tires[i] = instanceTire.transform;
			
			instanceTire.transform.parent = tireContainer;
			
			// Scale is proportional to the container's world height at the time of the call, and
			// the factor of 2 doubles it.
			instanceTire.transform.localScale = (Vector3.one * tireContainer.position.y / 0.625996f) * 2f;

			instanceTire.transform.localPosition = Vector3.zero;
			instanceTire.transform.localEulerAngles = Vector3.zero;

            instanceTire.GetComponent<Renderer>().useLightProbes = true;
            instanceTire.GetComponent<Renderer>().lightProbeAnchor = lightProbeAnchor;

            // Overwritten on each pass, so the last container's tire decides the height used for
            // all four.
            originalTireHeight = instanceTire.transform.position.y;
		}
	}
	#endregion
	
	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.yellow;
  
    	Gizmos.DrawWireCube(transform.position + new Vector3 (0, 0.75f, 0), new Vector3(halfWidth * 2, 1.5f, halfLength * 2));
	}

	/// <summary>
	/// Saves the plate through the plate property, then sends the stored value back through the
	/// getter to PlateRenderer.
	/// </summary>
	public void setPlate(string newPlate){
        plate = newPlate;
		PlateRenderer.instance.changeText(plate);
	}
	
	/// <summary>
	/// Setup for driving runs only if the menu is already in game when the component starts.
	/// Otherwise carTransform, soundController, renderers and the skid objects stay unset, and
	/// Update returns early in those states.
	/// </summary>
	void Start (){
		if (MenuController.menuState == MenuState.INGAME)
		{
			prepareForGame();
		}
	}

	/// <summary>
	/// carTransform must be assigned before prepareSkids and the shadow offset use it.
	/// GameController.carReady is called last, after sound, skids, muzzles and flares exist.
	/// </summary>
	private void prepareForGame(){
		inGame = true;
		
        layerOfAI_BACK = LayerMask.NameToLayer("AI_BACK");
        layerOfAI_FRONT = LayerMask.NameToLayer("AI_FRONT");
        layerOfAI_LEFT = LayerMask.NameToLayer("AI_LEFT");
        layerOfAI_RIGHT = LayerMask.NameToLayer("AI_RIGHT");
		
        layerOfEXTRA_TIME = LayerMask.NameToLayer("EXTRA_TIME");
        layerOfEXTRA_TILECOLLIDER = LayerMask.NameToLayer("Tiles");
		
		carTransform = transform;
		hasExtraLife = carData.hasExtraLife;

        gameFlareController = GetComponent<GameFlareController>();
		currentStrafeSpeed = carData.upgradedHandling;
		
		soundController = SoundController.instance;
		// For example, a halfWidth of 1 lets the car's centre range from x = -6 to x = 6.
		availableRoadWidth = roadWidth - halfWidth;
		
		// Captures the shadow's sideways offset once, and Update keeps it fixed as the car moves.
		shadowXOffset = shadowGameTransform.position.x - carTransform.position.x;
		
		if (shadowGarageTransform != null)
			shadowGarageTransform.gameObject.SetActive(false);
		
		soundController.setCarEngineSound(carData.engineSoundID);
		SoundController.instance.startCarEngineSound();
		renderers = GetComponentsInChildren<MeshRenderer>();
		
		prepareSkids();

        // Unparented so it no longer follows the car, then placed at the level's light zone.
        // enterDarkZone and enterLightZone later act on this anchor.
        lightProbeAnchor.parent = null;

        lightProbeAnchor.position = LevelController.instance.lightZoneTransform.position;


        muzzleParticleSystems = new ParticleSystem[muzzleContainers.Length];

        for (int i = 0; i < muzzleContainers.Length; i++)
        {
            Transform muzzleContainer = muzzleContainers[i];
            
			GameObject instance = Instantiate(muzzlePrefab) as GameObject;
			instance.transform.parent = muzzleContainer;
			instance.transform.localPosition = Vector3.zero;

			muzzleParticleSystems[i] = instance.GetComponent<ParticleSystem>();
        }

        if (plateTransform != null)
        {
			// Removes the plate's mesh collider only for in-game use.
			Destroy(plateTransform.GetComponent<MeshCollider>());
        }
        gameFlareController.prepare();
            
        GameController.instance.carReady();
	}

    public void enterDarkZone()
    {
        Go.to(lightProbeAnchor, 0.15f, new GoTweenConfig().position(LevelController.instance.darkZoneTransform.position));
    }

    public void enterLightZone()
    {
        Go.to(lightProbeAnchor, 0.15f, new GoTweenConfig().position(LevelController.instance.lightZoneTransform.position));
    }

	/// <summary>
	/// Creates one skid-mark object for each container whose name contains back_left or back_right.
	/// It sits at y 0.02, 0.2 behind the tire, and is parented to the car. If no container matches,
	/// handleSkid has no trail or smoke to use.
	/// </summary>
	void prepareSkids(){
		foreach (Transform tireContainer in tireContainers)
		{
			if (tireContainer.name.Contains("back_left"))
			{
				GameObject skid = Instantiate(skidMark) as GameObject;
				skid.transform.parent = carTransform;
				
				skid.transform.position = new Vector3(tireContainer.position.x, 0.02f, tireContainer.position.z - 0.2f);
				
				skidLeftTrail = skid.GetComponent<TrailRenderer>();
				skidLeftSmoke = skid.GetComponent<ParticleSystem>();
			}
			if (tireContainer.name.Contains("back_right"))
			{
				GameObject skid = Instantiate(skidMark) as GameObject;
				skid.transform.parent = carTransform;
				
				skid.transform.position = new Vector3(tireContainer.position.x, 0.02f, tireContainer.position.z - 0.2f);
				
				skidRightTrail = skid.GetComponent<TrailRenderer>();
				skidRightSmoke = skid.GetComponent<ParticleSystem>();
				
			}
		}
	}
	
	/// <summary>
	/// Sets the stop value to 1.0 in the shared material, so every renderer using that material
	/// changes too. The flare toggle runs only in game, because gameFlareController is fetched in
	/// prepareForGame.
	/// </summary>
	public void turnStopsOn(){
		stopsRenderer.sharedMaterial.SetFloat(stopsFloatID, 1.0f);
		
		if (inGame)
			gameFlareController.toggle(true);
	}
	
	public void turnStopsOff(){
        stopsRenderer.sharedMaterial.SetFloat(stopsFloatID, 0.5f);
		
		if (inGame)
			gameFlareController.toggle(false);
	}

    /// <summary>
    /// Called for each frame of ongoing contact. Side contact changes strafe speed and bleeds
    /// speed. Front contact is ignored while CRASHED or BLINKING, and otherwise keeps the car
    /// behind the AI.
    /// </summary>
    public void AIColliderStay(CollisionType collisionType, AIController aiController)
    {
        if (collisionType == CollisionType.RIGHT){
            handleRightSideHit();
        }
        else if (collisionType == CollisionType.LEFT)
        {
            handleLeftSideHit();
        }
        else if (collisionType == CollisionType.FRONT)
        {
            if (GameController.gameStatus == GameStatus.INGAME)
            {
                if (GameController.carStatus == CarStatus.CRASHED || GameController.carStatus == CarStatus.BLINKING)
                {
                    return;
                }
                
                // Keeps the car at least 1 slower than the car ahead, floored at 0.
                currentSpeed = Mathf.Max(0f, Mathf.Min(currentSpeed, aiController.speed - 1f));
                
                Vector3 newPosition = carTransform.position;
                
                // Stops the car's front from passing the AI's rear. For example, with the AI at z
                // 100 and both half lengths 2, the car's z is capped at 96.
                newPosition.z = Mathf.Min(newPosition.z, aiController.aiTransform.position.z - aiController.halfLength - halfLength);
                
                carTransform.position = newPosition;
            }
        }
    }
	
	/// <summary>
	/// Restores normal handling after side contact and ends a SMALL_HIT state. CRASHED and BLINKING
	/// are left unchanged.
	/// </summary>
	public void AIColliderExit (){
		currentStrafeSpeed = carData.upgradedHandling;
		
		if (GameController.carStatus == CarStatus.SMALL_HIT)
			GameController.carStatus = CarStatus.NORMAL;
	}
	
	public void ExtraTimeColliderExit(){
		GameController.extraTimeRoadEnded();
	}
	
	public void ExtraTimeColliderEnter(){
		GameController.extraTimeRoadStarted();
	}

	/// <summary>
	/// Runs only while carStatus is NORMAL and the game is INGAME. An oncoming car, or a closing
	/// speed of 35 or more against an AI that has not crashed, becomes a full crash. Smaller
	/// same-direction impacts are handled by side.
	/// </summary>
	public void AIColliderEnter (CollisionType collisionType, AIController aiController)
    {
        float aiSpeed = aiController.speed;
        float relativeSpeed = currentSpeed - aiSpeed;

        bool isSameDirection = aiController.isSameDirection;

        if (GameController.carStatus != CarStatus.NORMAL || GameController.gameStatus != GameStatus.INGAME)
        {
            return;
        }

        // For example, at 90 against a same-direction AI at 50, the closing speed of 40 crashes.
        // At 80 against 50, the closing speed of 30 is a minor hit.
        if (!isSameDirection || (relativeSpeed >= 35f && !aiController.isCrashed))
        {
            GameController.instance.playerMadeCrash();
            CameraController.instance.shakeCamera(currentSpeed);
            if (aiController.aiTransform.position.x < carTransform.position.x)
            {
                InGameController.instance.displayBrokenGlass(true);
            }
            else
            {
                InGameController.instance.displayBrokenGlass(false);
            }

            if (collisionType == CollisionType.RIGHT)
            {
                GameController.instance.playCrashParticleAtPos(transform.position + halfWidth * Vector3.right);
            }
            else if (collisionType == CollisionType.LEFT)
            {
                GameController.instance.playCrashParticleAtPos(transform.position - halfWidth * Vector3.right);
            }
            else
            {
                GameController.instance.playCrashParticleAtPos(transform.position + halfLength * Vector3.forward);
            }

            soundController.playFromPool(AudioType.CRASH);

            // After a crash Update moves the car at currentSpeed along its forward axis. Matching
            // the AI's speed carries the car along with it, and the negative value for an oncoming
            // AI pushes it backward.
            if (aiController.isSameDirection)
            {
                currentSpeed = aiSpeed;
            }
            else
            {
                currentSpeed = -aiSpeed;
            }

            soundController.fadeOutCarEngineVolume();

            aiController.isCrashed = true;
            aiController.switchStops(true);
        }
        else
        {
            // Every branch here needs a closing speed below 35. A hit at 35 or more on an AI that
            // has already crashed therefore changes nothing.
            if (relativeSpeed < 35f && collisionType == CollisionType.RIGHT)
            {
                if (!aiController.isCrashed)
                {
                    CameraController.instance.shakeCamera(currentSpeed);
                    aiController.isCrashed = true;
                    aiController.yRotation = 1f;
                    aiController.switchStops(true);
                    soundController.playFromPool(aiController.hornType);
                    soundController.playFromPool(AudioType.HIT);
                }
            }
            else if (relativeSpeed < 35f && collisionType == CollisionType.LEFT)
            {
                if (!aiController.isCrashed)
                {
                    CameraController.instance.shakeCamera(currentSpeed);
                    aiController.isCrashed = true;
                    aiController.yRotation = -1f;
                    aiController.switchStops(true);
                    soundController.playFromPool(aiController.hornType);
                    soundController.playFromPool(AudioType.HIT);
                }
            }
            else if (relativeSpeed < 35f && collisionType == CollisionType.FRONT)
            {
                GameController.carStatus = CarStatus.SMALL_HIT;

                Vector3 newPosition = carTransform.position;

                newPosition.z = Mathf.Min(newPosition.z, aiController.aiTransform.position.z - aiController.halfLength - halfLength);

                carTransform.position = newPosition;

                if (!aiController.isCrashed)
                {
                    // Slows the car by half of the closing speed below the AI's speed, floored at
                    // 0. For example, with the car at 70 and the AI at 50, the result is 50 - 10 =
                    // 40.
                    currentSpeed = Mathf.Max(0f, Mathf.Min(currentSpeed, aiController.speed - (currentSpeed - aiController.speed) * 0.5f));
                    CameraController.instance.shakeCamera(currentSpeed);
                    soundController.playFromPool(aiController.hornType);
                    soundController.playFromPool(AudioType.HIT);
                    aiController.isCrashed = true;
                    aiController.switchStops(true);

                    float relative = carTransform.position.x - aiController.transform.position.x;

                    // The AI is turned toward one side when the car is more than 5 units off its
                    // x, and goes straight when within 5.
                    if (relative > 5f)
                    {
                        aiController.yRotation = 1f;
                    }
                    else if (relative >= -5f)
                    {
                        aiController.yRotation = 0f;
                    }
                    else
                    {
                        aiController.yRotation = -1f;
                    }
                }
            }
            else if (relativeSpeed < 35f && collisionType == CollisionType.BACK)
            {
                GameController.carStatus = CarStatus.SMALL_HIT;

                if (!aiController.isCrashed)
                {
                    CameraController.instance.shakeCamera(currentSpeed);
                    soundController.playFromPool(aiController.hornType);
                    soundController.playFromPool(AudioType.HIT);
                    // The AI hit from behind takes the car's speed minus 2, floored at 0, and
                    // turns based on a narrower 1-unit offset.
                    aiController.speed = Mathf.Max(0f, currentSpeed - 2f);
                    aiController.isCrashed = true;
                    aiController.switchStops(true);

                    float relative = carTransform.position.x - aiController.transform.position.x;

                    if (relative > 1f)
                    {
                        aiController.yRotation = 1f;
                    }
                    else if (relative < -1f)
                    {
                        aiController.yRotation = -1f;
                    }
                    else
                    {
                        aiController.yRotation = 0f;
                    }
                }
            }
        }
	}

	/// <summary>
	/// Steering at a negative angle during right-side contact allows a fast strafe of 120. Any
	/// other steering gives 5, which nearly pins the car. Speed also drops by 1.3 per second of
	/// contact, and AIColliderExit restores the handling value.
	/// </summary>
	private void handleRightSideHit()
	{
        if (InputController.steeringAngle < 0f)
        {
            currentStrafeSpeed = 120f;
        }
        else
        {
            currentStrafeSpeed = 5f;
        }
        currentSpeed -= 1.3f * Time.deltaTime;
	}

    private void handleLeftSideHit()
    {
        if (InputController.steeringAngle > 0f)
        {
            currentStrafeSpeed = 120f;
        }
        else
        {
            currentStrafeSpeed = 5f;
        }
        currentSpeed -= 1.3f * Time.deltaTime;
    }

    IEnumerator handleFrontSideHit()
    {
        GameController.carStatus = CarStatus.SMALL_HIT;

        yield return new WaitForSeconds(0.5f);

        if (GameController.carStatus == CarStatus.SMALL_HIT)
            GameController.carStatus = CarStatus.NORMAL;
    }
	
	/// <summary>
	/// Places the car on x 0 at the camera's z minus the current camera offset, so it reappears at
	/// its usual place in front of the camera.
	/// </summary>
	private void realignPosition(){
		carTransform.position = new Vector3(0, 0, CameraController.instance.transform.position.z - CameraController.instance.currentCameraSettings.offsetZ);
	}
	
	private void resetPosition(){
		carTransform.position = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Restores the start-of-run state: the extra life flag, base speed and handling, gear 1, the
	/// gas timers, steering and a zero position and rotation. It then restarts the engine sound.
	/// </summary>
	public void resetCar(){
		hasExtraLife = carData.hasExtraLife;
		carTransform.position = Vector3.zero;
		
		currentSpeed = baseSpeed;
		currentStrafeSpeed = carData.upgradedHandling;
		currentGear = 1;
		turnStopsOff();
		totalGasDuration = 0f;
        maxGasDuration = 0f;
        steeringAngle = 0f;
		
		carTransform.localEulerAngles = Vector3.zero;
		resetPosition();
        soundController.startCarEngineSound();
	}
	
	private void stopCar(){
		currentSpeed = 0;
	}

	/// <summary>
	/// Recovery after the car has slowed below 10. The car enters the blinking invulnerable state,
	/// moves back in front of the camera, and restarts at base speed in gear 1.
	/// </summary>
	private void realignCar(){
		makeInvulnerable();
		realignPosition();
		
		currentSpeed = baseSpeed;
		currentStrafeSpeed = carData.upgradedHandling;
		currentGear = 1;
		turnStopsOff();
        soundController.startCarEngineSound();
	}
	
	/// <summary>
	/// Sets BLINKING, which makes AIColliderEnter and the front case of AIColliderStay ignore
	/// collisions until makeVulnerable runs.
	/// </summary>
	private void makeInvulnerable(){
		GameController.carStatus = CarStatus.BLINKING;
		turnStopsOff();
		colliderEnabled = false;
	}
	
	
	/// <summary>
	/// The five named light objects are skipped here as in the blink toggling, so they keep their
	/// own enabled state. Every other mesh is forced visible in case the blink ended on a hidden
	/// frame.
	/// </summary>
	private void makeVulnerable(){
		
		int ITER=0, MAXITER=renderers.Length;
		for(ITER=0;ITER<MAXITER;ITER++){
			if(renderers[ITER].gameObject.name != "light_ground" && renderers[ITER].gameObject.name != "far_lights" && renderers[ITER].gameObject.name != "stop_left" && renderers[ITER].gameObject.name != "stop_right" && renderers[ITER].gameObject.name != "stop_middle")
				renderers[ITER].enabled = true;
		}

			
		turnStopsOn();
		
		colliderEnabled = true;
		currentBlinkDuration = 0f;
		totalBlinkDuration = 0f;
		GameController.carStatus = CarStatus.NORMAL;

	}

	/// <summary>
	/// Runs only in game. A crashed car just coasts. Otherwise input sets speed, gear and RPM, then
	/// rotation, movement, the shadow, road limits, sound, skids, lane timers and tire positions
	/// are updated, followed by blinking, recovery and scoring.
	/// </summary>
	private void Update(){

        if (MenuController.menuState != MenuState.INGAME)
            return;

		// While crashed the car ignores input and steering and moves only along its forward axis.
		// The blink, realign and score steps below are skipped because of the early return.
		if (GameController.carStatus == CarStatus.CRASHED)
        {
            totalGasDuration = 0f;

            carTransform.Translate(new Vector3(0, 0, currentSpeed) * Time.deltaTime * speedFactor);
            return;
            
        } else {

			// Braking lowers speed by upgradedBraking per second. It is floored at baseSpeed
			// except during SMALL_HIT, when the car may slow further and can then fall under the
			// realign threshold.
			if (InputController.isBrakePressed && GameController.gameStatus == GameStatus.INGAME)
            {
                totalGasDuration = 0f;

				currentSpeed = currentSpeed - cachedCarData.upgradedBraking * Time.deltaTime;
				
                if (GameController.carStatus != CarStatus.SMALL_HIT)
                {
					currentSpeed = Mathf.Max(currentSpeed, baseSpeed);
				}
                
                // The nose tilts forward by xRotationFactor (3.15 degrees) only while the car is
                // still at least 1 above baseSpeed.
                if (currentSpeed >= baseSpeed + 1f) {
					xRotationSpeed = 1f;
				} else {
					xRotationSpeed = 0f;
				}
				turnStopsOn();
			}
			else if (InputController.isGasPressed && GameController.gameStatus == GameStatus.INGAME)
            {
				totalGasDuration += Time.deltaTime;
                maxGasDuration = Mathf.Max(maxGasDuration, totalGasDuration);
					
				if (!isChangingGear)
                {
					turnStopsOff();
					
					// Higher gears divide the upgraded acceleration by larger factors. For
					// example, an acceleration of 20 gives 20 per second in gear 1 and about 5.56
					// per second in gear 3, before the 1.5 per second decay below is subtracted.
					if (currentGear == 1)
                    {
						currentSpeed = currentSpeed + Time.deltaTime * cachedCarData.upgradedAcceleration;
					}
                    else if (currentGear == 2)
                    {
						currentSpeed = currentSpeed + Time.deltaTime * (cachedCarData.upgradedAcceleration / 1.9f);
					}
                    else if (currentGear == 3)
                    {
						currentSpeed = currentSpeed + Time.deltaTime * (cachedCarData.upgradedAcceleration / 3.6f);
					}
                    else if (currentGear == 4)
                    {
						currentSpeed = currentSpeed + Time.deltaTime * (cachedCarData.upgradedAcceleration / 6.4f);
					}
                    else if (currentGear == 5)
                    {
						currentSpeed = currentSpeed + Time.deltaTime * (cachedCarData.upgradedAcceleration / 8.0f);
					}
                    else if (currentGear == 6)
                    {
						currentSpeed = currentSpeed + Time.deltaTime * (cachedCarData.upgradedAcceleration / 11f);
					}
                    else if (currentGear == 7)
                    {
						currentSpeed = currentSpeed + Time.deltaTime * (cachedCarData.upgradedAcceleration / 15f);
					}
					
					// Caps speed at the car's upgraded maximum speed.
					if (currentSpeed >= cachedCarData.upgradedMaxSpeed)
						currentSpeed = cachedCarData.upgradedMaxSpeed;
					
					xRotationSpeed = -1f;
				}
                else
                {
					xRotationSpeed = 0f;
				}
			}
            else
            {
                totalGasDuration = 0f;
				
				turnStopsOff();
				xRotationSpeed = 0f;
			}
			
			// Passive drag of 1.5 per second above baseSpeed. It also applies while gas is held
			// and is paused during a gear change.
			if (currentSpeed > baseSpeed && !isChangingGear)
				currentSpeed = currentSpeed - 1.5f * Time.deltaTime;
			
            // The else-if chain allows at most one shift per frame. Shifting up needs a speed
            // strictly above a threshold and shifting down strictly below it, so at exactly 50
            // gear 2 stays in gear 2. Only upshifts start the changeGear RPM drop.
            if (currentGear == 1 && currentSpeed > 50f)
            {
				currentGear = 2;
				StartCoroutine(changeGear(900f));
			}
            else if (currentGear == 2 && currentSpeed > 75f) {
				currentGear = 3;
				StartCoroutine(changeGear(1200f));
				playMuzzle();
			}
            else if (currentGear == 3 && currentSpeed > 102f)
            {
				currentGear = 4;
				StartCoroutine(changeGear(1500f));
				playMuzzle();
			}
            else if (currentGear == 4 && currentSpeed > 130)
            {
				currentGear = 5;
				StartCoroutine(changeGear(1800f));
				playMuzzle();
			}
            else if (currentGear == 5 && currentSpeed > 150f)
            {
				currentGear = 6;
				StartCoroutine(changeGear(2100f));
			}
            else if (currentGear == 6 && currentSpeed > 175f)
            {
				currentGear = 7;
				StartCoroutine(changeGear(2400f));
			}
            else if (currentGear == 7 && currentSpeed < 175)
            {
				currentGear = 6;
				playMuzzle();
			}
            else if (currentGear == 6 && currentSpeed < 150)
            {
				currentGear = 5;
				playMuzzle();
			}
            else if (currentGear == 5 && currentSpeed < 130)
            {
				currentGear = 4;
			}
            else if (currentGear == 4 && currentSpeed < 102)
            {
				currentGear = 3;
			}
            else if (currentGear == 3 && currentSpeed < 75)
            {
				currentGear = 2;
				playMuzzle();
			}
            else if (currentGear == 2 && currentSpeed < 50)
            {
				currentGear = 1;
			}
			
			// While changeGear is running, currentRPM is left to that coroutine. Otherwise it
			// follows the current speed and gear.
			if (!isChangingGear)
            {
				currentRPM = rpmForSpeed();
			}
			
			if (GameController.gameStatus == GameStatus.INGAME)
				steeringAngle = InputController.steeringAngle;
			
			// Roll and yaw grow with speed. At speed 100 and full steering, the roll is (4 + 5) *
			// zRotationCameraMultiplier and the yaw is 3 + 3.5 = 6.5 degrees.
			zRotationSpeed = zRotationConstant + currentSpeed * zRotationFactor;
			yRotationSpeed = yRotationConstant + currentSpeed * yRotationFactor;
			
			zRotationAngle = steeringAngle * zRotationSpeed * zRotationCameraMultiplier;
			
			yRotationAngle = steeringAngle * yRotationSpeed;
			
			xRotationAngle = xRotationSpeed * xRotationFactor;
			
			targetRotation = Quaternion.Euler(xRotationAngle, yRotationAngle, zRotationAngle);
			// Eases toward the target rotation instead of snapping to it. The fraction per frame
			// is deltaTime * yanaYatmaSmooth.
			carTransform.rotation = Quaternion.Slerp(carTransform.rotation, targetRotation, Time.deltaTime * yanaYatmaSmooth);
			
			// Sideways movement uses the z component of the rotation quaternion, not an angle, so
			// it follows the roll the Slerp has reached. It is divided by
			// zRotationCameraMultiplier, which also scales that roll. Translate works in local
			// space, so forward movement follows the yaw.
			carTransform.Translate(new Vector3(carTransform.rotation.z * currentStrafeSpeed * Time.deltaTime / zRotationCameraMultiplier, 0, currentSpeed * Time.deltaTime * speedFactor));
			
			// The shadow copies only the car's yaw and stays on the ground at y 0, shifted by the
			// offset captured at setup.
			shadowGameTransform.eulerAngles = new Vector3(0, carTransform.eulerAngles.y, 0);
			shadowGameTransform.position = new Vector3(shadowXOffset + carTransform.position.x, 0, carTransform.position.z);
			checkRoadCollission();
			// Pitch is 1 plus the RPM share of 3000 plus the car's modifier. For example, 1500 RPM
			// gives 1.5 + enginePitchModifier.
			soundController.setCarEngineSoundPitch(currentRPM / maxRPM + 1 + cachedCarData.enginePitchModifier);
			handleSkid();
			
			// In the standard two-lane mode, x below -0.5 counts as the opposite lane. The current
			// streak resets on leaving it, while the final total keeps accumulating.
			if (ApplicationController.gameType == GameType.STANDARD && ApplicationController.laneType == LaneType.TWOLANES)
            {
				if (carTransform.position.x < -0.5f)
                {
					GameController.currentOppositeLaneDuration += Time.deltaTime;
					GameController.finalWrongLaneDuration += Time.deltaTime;
				}
                else
                {
					GameController.currentOppositeLaneDuration = 0f;
				}
			}
			if(currentSpeed >= 100f)
				GameController.finalHighspeedDuration += Time.deltaTime; 
			
			// Tires follow their containers horizontally but stay at originalTireHeight, so body
			// tilt does not lift or sink them.
			for (int i = 0; i < 4; i++)
            {
				tires[i].position = new Vector3(tireContainers[i].position.x, originalTireHeight, tireContainers[i].position.z);
			}
		}
		
        if (MenuController.menuState != MenuState.INGAME)
            return;

		// Each toggle flips every mesh except the named lights. With 1 s in total and toggles
		// after more than 0.1 s, the car flickers about nine times before makeVulnerable.
		if (GameController.carStatus == CarStatus.BLINKING)
        {
			if (currentBlinkDuration > singleblinkDuration)
            {
				
				int ITER=0, MAXITER=renderers.Length;
				for(ITER=0;ITER<MAXITER;ITER++){
					if(renderers[ITER].gameObject.name != "light_ground" && renderers[ITER].gameObject.name != "far_lights" && renderers[ITER].gameObject.name != "stop_left" && renderers[ITER].gameObject.name != "stop_right" && renderers[ITER].gameObject.name != "stop_middle")
						renderers[ITER].enabled = !renderers[ITER].enabled;
				}

                currentBlinkDuration = 0f;
            }
			
			currentBlinkDuration += Time.deltaTime;
			totalBlinkDuration += Time.deltaTime;
			
			if (totalBlinkDuration >= invulnerableDuration)
            {
				makeVulnerable();
			}
		}
		
		// The car is recovered whenever speed falls under 10, unless the game is STARTING or the
		// car is CRASHED or BLINKING.
		if (currentSpeed < 10f && GameController.gameStatus != GameStatus.STARTING && GameController.carStatus != CarStatus.CRASHED && GameController.carStatus != CarStatus.BLINKING)
			realignCar();
		
		if (currentSpeed > 60f)
        {
			// Score grows with the cube of speed above 60, per frame rather than per second. For
			// example, at speed 100 it gains 100^3 * 0.000001 = 1 each frame at normal time scale.
			GameController.score += currentSpeed * currentSpeed * currentSpeed * 0.000001f * Time.timeScale;
		}
	}

	public Vector3 getPosition()
	{
		return carTransform.position;
	}
	
	/// <summary>
	/// Uses the singleton's carTransform, which is set only in prepareForGame.
	/// </summary>
	public static float getPositionZ()
	{
		return instance.carTransform.position.z;
	}
	
	/// <summary>
	/// Braking at 80 or more starts a skid on both tires. Hard steering beyond 0.94 at 100 or more
	/// marks one side only. A brake skid continues down to 30 while the brake stays held, and
	/// otherwise all flags clear.
	/// </summary>
	private void handleSkid()
    {
		if (currentSpeed >= 80 && InputController.isBrakePressed)
        {
			skidRightEnabled = true;
			skidLeftEnabled = true;
			skidBrakeEnabled = true;
		}
        else if (currentSpeed >= 100 && steeringAngle > 0.94f)
        {
			skidRightEnabled = false;
			skidLeftEnabled = true;
			skidBrakeEnabled = false;
		}
        else if (currentSpeed >= 100 && steeringAngle < -0.94f)
        {
			skidRightEnabled = true;
			skidLeftEnabled = false;
			skidBrakeEnabled = false;
		}
        else if (!(currentSpeed >= 30 && skidBrakeEnabled && InputController.isBrakePressed))
        {
			skidRightEnabled = false;
			skidLeftEnabled = false;
			skidBrakeEnabled = false;
		}
		
		// isSkidding keeps the brake or skid sound from restarting every frame. It is cleared only
		// when all three flags are off.
		if (skidBrakeEnabled)
        {
			if (!isSkidding)
            {
				isSkidding = true;
				soundController.startBrakeSound();
			}
		}
        else if (isSkidding)
        {
			soundController.endBrakeSound();
		}
		
		if (skidLeftEnabled)
        {
			if (!isSkidding)
            {
				isSkidding = true;
				soundController.playFromPool(AudioType.SKID);
			}
			skidLeftTrail.enabled = true;

            // Smoke plays only above the lowest quality level, while the trail is shown at every
            // level.
            if (DataController.instance.qualityLevel > 0)
            {
                skidLeftSmoke.Play ();
            }

			
			skidLeftTrail.transform.position = new Vector3(skidLeftTrail.transform.position.x, 0.02f, skidLeftTrail.transform.position.z);
		}
		else
		{
			skidLeftTrail.enabled = false;
		}
		if (skidRightEnabled)
        {
			if (!isSkidding)
            {
				isSkidding = true;
				soundController.playFromPool(AudioType.SKID);
			}
			skidRightTrail.enabled = true;

            if (DataController.instance.qualityLevel > 0)
            {
                skidRightSmoke.Play ();
            }

			
			skidRightTrail.transform.position = new Vector3(skidRightTrail.transform.position.x, 0.02f, skidRightTrail.transform.position.z);
		}
		else
		{
			skidRightTrail.enabled = false;
		}
		
		if (!skidLeftEnabled && !skidRightEnabled && !skidBrakeEnabled)
			isSkidding = false;
	}

	/// <summary>
	/// Footprint on the x-z plane, with y holding the rear z. For example, at x 2 and z 50 with
	/// half sizes 1 and 2, the rectangle is (1, 48, 2, 4).
	/// </summary>
	public Rect rect
    {
        get
        {
			return new Rect(carTransform.position.x - halfWidth, carTransform.position.z - halfLength, halfWidth * 2f, halfLength * 2f);
		}
	}
	
	/// <summary>
	/// Clamps the car to plus or minus availableRoadWidth and levels its rotation at the edge.
	/// hitRoadSide fires only on the first frame of contact, and contact is re-armed once the car
	/// is back within 0.25 of the inner edge.
	/// </summary>
	private void checkRoadCollission()
    {
		if (!canHitRoadSide)
        {
			if (carTransform.position.x < availableRoadWidth - 0.25f)
            {
				if (carTransform.position.x > -availableRoadWidth + 0.25f)
                {
					canHitRoadSide = true;
				}
			}
		}
		
		if (carTransform.position.x > availableRoadWidth)
        {
			carTransform.position = new Vector3(availableRoadWidth, carTransform.position.y, carTransform.position.z);
			carTransform.rotation = Quaternion.identity;
			
			if (canHitRoadSide)
            {
				canHitRoadSide = false;
				hitRoadSide();
			}
		}
        else if (carTransform.localPosition.x < -availableRoadWidth)
        {
			carTransform.position = new Vector3(-availableRoadWidth, carTransform.position.y, carTransform.position.z);
			carTransform.rotation = Quaternion.identity;
			
			if (canHitRoadSide)
            {
				canHitRoadSide = false;
				hitRoadSide();
			}
		}
	}
	
	/// <summary>
	/// Costs 15 speed, never dropping below baseSpeed. For example, 90 becomes 75 and 35 becomes
	/// 25.
	/// </summary>
	private void hitRoadSide()
    {
        CameraController.instance.shakeCamera(currentSpeed);
        totalGasDuration = 0f;
		currentSpeed = Mathf.Max(baseSpeed, currentSpeed - 15f);
		soundController.playFromPool(AudioType.HIT);
	}
	
	/// <summary>
	/// Lowers the RPM by upgradedAcceleration * 170 per second until it reaches the new gear's
	/// value, pausing acceleration, drag and RPM tracking meanwhile. For example, with an
	/// acceleration of 10, a drop from 2210 to 900 takes about 0.77 s.
	/// </summary>
	private IEnumerator changeGear(float newRPM){
		
		isChangingGear = true;
		
		while (currentRPM > newRPM)
        {
			currentRPM = currentRPM - cachedCarData.upgradedAcceleration * Time.deltaTime * 170;
			
			yield return new WaitForEndOfFrame();
		}
		isChangingGear = false;
	}
	
	/// <summary>
	/// Effects run only above the lowest quality level. Update calls this on three upshifts and
	/// three downshifts.
	/// </summary>
	private void playMuzzle(){
        if (DataController.instance.qualityLevel > 0)
        {
			soundController.playFromPool(AudioType.MUZZLE);
			
			for (int i = 0; i < muzzleParticleSystems.Length; i++)
			{
				muzzleParticleSystems[i].Play();
			}
        }
	}
	
	/// <summary>
	/// Linear within each gear, starting from that gear's lower bound in speedAtGears. For example,
	/// gear 3 at speed 80 gives 70 * (80 - 75) + 1100 = 1450. A gear outside 1 to 7 yields 0.
	/// </summary>
	private float rpmForSpeed()
    {
		float rpm;
		
		if (currentGear == 1)
        {
			rpm = 85 * (currentSpeed - speedAtGears[1]);
		}
		else if (currentGear == 2)
        {
			rpm = 70 * (currentSpeed - speedAtGears[2]) + 400;
		}
        else if (currentGear == 3)
        {
			rpm = 70 * (currentSpeed - speedAtGears[3]) + 1100;
		}
        else if (currentGear == 4)
        {
			rpm = 70 * (currentSpeed - speedAtGears[4]) + 1600;
		}
        else if (currentGear == 5)
        {
			rpm = 70 * (currentSpeed - speedAtGears[5]) + 2000;
		}
        else if (currentGear == 6)
        {
			rpm = 70 * (currentSpeed - speedAtGears[6]) + 2400;
		}
        else if (currentGear == 7)
        {
			rpm = 70 * (currentSpeed - speedAtGears[7]) + 3150;
		}
        else
        {
			rpm = 0;
		}
		
		return rpm;
	}
}
