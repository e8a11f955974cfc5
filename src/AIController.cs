/*
 * Moves one traffic car and ties it to the player's car. Setup must run first: it caches the
 * player's transform and CarController, which Update and LateUpdate use every frame once isActive
 * is set. Update moves the car along z and slows it behind a slower car from
 * trafficController.getNextCar. It also runs the crash spin and hazard lights, scores a near pass
 * once and may start a coroutine that slides the car into another lane. It hands the car back
 * through makeReusable when the car stops, leaves the road or falls out of range. LateUpdate
 * compares this car's footprint with the player's rect and reports enter, stay and exit to
 * CarController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AIController : MonoBehaviour
{
	#region Class Variables
	
    public Transform aiTransform;
    public Transform lightProbeAnchor;
    
    // length = forward & backward
    public float halfLength;
    /// <summary>
    /// halfLength and halfWidth are half extents in z and x; rect, the gizmo and every overlap test
    /// build their boxes from them.
    /// </summary>
    public float halfWidth;
    /// <summary>
    /// Renderers toggle each time more than 0.1 s has built up; once 1 s has built up in total, the
    /// car is recycled.
    /// </summary>
    private float singleblinkDuration = 0.1f;
    private float invulnerableDuration = 1f;

    /// <summary>
    /// Index into trafficController.lanePositions; findLaneToSwitch treats 0 and 3 as the outer
    /// lanes.
    /// </summary>
    [System.NonSerialized]
    public int currentLaneIndex;

    /// <summary>
    /// Set when a switch is tried, even if the target lane turns out to be occupied, so
    /// handleLaneChange does not try again while it stays true.
    /// </summary>
    [System.NonSerialized]
    public bool didSwitchLane = false;

    [System.NonSerialized]
    public bool isSameDirection = true;

	public bool canSwitchLane = true;

	public AIType type;
    /// <summary>
    /// Cleared on the first frame the near-pass conditions hold, whether or not the pass was close
    /// enough to score.
    /// </summary>
    [System.NonSerialized]
    public bool canGiveScore = true;

    [System.NonSerialized]
    public float speed;

    [System.NonSerialized]
    public bool willSwitchLane;

    [System.NonSerialized]
    public bool isActive = false;
    
    /// <summary>
    /// Read only while crashed and moving in the same direction: the car yaws 5 × yRotation degrees
    /// per second and drifts yRotation units per second in x.
    /// </summary>
    [System.NonSerialized]
    public float yRotation = 0f;

    public AudioType hornType;
    
	private AIController frontCar = null;

    [System.NonSerialized]
    public float currentBlinkDuration = 0f;
    [System.NonSerialized]
    public float totalBlinkDuration = 0f;

    public Transform shadowTransform;
    private Vector3 originalShadowPosition;

    /// <summary>
    /// World x when the lane change began; it is the start of the lerp and decides which blinker
    /// flashes.
    /// </summary>
    private float previousLanePosition;

	private Transform playerTransform;

	[System.NonSerialized]
	public TrafficController trafficController;

	private CarController carController;

    /// <summary>
    /// NONE while not overlapping the player; otherwise it holds the side chosen on the first
    /// overlapping frame until the cars separate.
    /// </summary>
    private CollisionType lastCollision = CollisionType.NONE;

	private bool _canBlink = false;
	private bool _isCrashed = false;

    public MeshRenderer[] renderers;
    public Renderer blinkerLeft;
    public Renderer blinkerRight;
    public Renderer stopsLeft;
    public Renderer stopsRight;
    /// <summary>
    /// Half of a blink period: on for 0.3 s, then off for 0.3 s.
    /// </summary>
    private float blinkerDuration = 0.3f;
    private float signalsBeginTime;

    private float laneChangeDuration = 3f;
    private float laneChangeMovementBeginTime;

	// cached
	private int checkFrontCarTimer;
    private bool isPlayerBehind;
    private bool isColliding;
	private bool isPlayerFront = true;

    private float positionZ;
    private float distanceX;
    private float playerPositionZ;
    private float distanceToPlayer;

	/// <summary>
	/// Setting this to true restarts the hazard-light clock, so both blinkers start in their on
	/// phase.
	/// </summary>
	public bool isCrashed {
		get{ return _isCrashed; }
		set{ 
			_isCrashed = value;
			if(value){
				signalsBeginTime = Time.time;
			}
		}
	}

    #endregion

    #region Unity Calls

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        // The box is 1.5 tall and raised by 0.75, so its bottom sits at the car's pivot height.
        Gizmos.DrawWireCube(transform.position + new Vector3(0f, 0.75f, 0f), new Vector3(halfWidth * 2f, 1.5f, halfLength * 2f));
    }

    #endregion

    #region Class Functions
    public void Setup()
	{
		carController = CarController.instance;
		playerTransform = CarController.instance.transform;
        aiTransform = transform;
        originalShadowPosition = shadowTransform.localPosition;

		// Unparenting makes the anchor move on its own rather than with the car; enterDarkZone and
		// enterLightZone later tween its world position.
		lightProbeAnchor.parent = null;
		lightProbeAnchor.position = LevelController.instance.lightZoneTransform.position;

		// This swaps the shader on sharedMaterial, which changes it for every renderer that shares
		// the material.
		renderer.sharedMaterial.shader = Shader.Find("Mobile/VertexLit (Only Directional Lights)");

        if (blinkerLeft != null && blinkerRight != null)
        {
            _canBlink = true;
        }
	}

    public void setSameDirection(bool isSame)
    {
        isSameDirection = isSame;

        if (isSame)
        {
            aiTransform.eulerAngles = new Vector3(0f, 0f, 0f);
            shadowTransform.localScale = Vector3.one;
        }
        else
        {
            // Oncoming cars face backwards, and the shadow's x scale is mirrored to match the
            // turned body.
            aiTransform.eulerAngles = new Vector3(0f, 180f, 0f);
            shadowTransform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    bool isCollidingFrontCar(AIController otherCar)
    {
        // Only z is compared: the result is true once this car's front edge reaches the other
        // car's rear edge. Example: z 10 and halfLength 2 give a front of 12; other z 15 and
        // halfLength 2 give a rear of 13, so the result is false.
        if (aiTransform.position.z + halfLength >= otherCar.transform.position.z - otherCar.halfLength) {
            return true;
        }
        return false;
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
    /// Only acts when the car ahead is slower. Within a 25-unit bumper gap it eases speed toward
    /// the front car's speed minus 3 with t = 10/(10+10·gap), so a gap of 0 or less matches it at
    /// once. Example: speed 30, front car 20, gap 4 gives t = 0.2 and a new speed of 27.4. When no
    /// car is found, the brake lights keep their state, and likewise when the car ahead is slower
    /// but 25 or more away.
    /// </summary>
    void checkFrontCar()
    {
        frontCar = trafficController.getNextCar(this);

		if (frontCar != null)
		{
			if (frontCar.speed < speed)
			{
                float distance;
                if (isSameDirection)
                    distance = (frontCar.aiTransform.position.z - frontCar.halfLength) - aiTransform.position.z - halfLength;
                else
                    distance = aiTransform.position.z - frontCar.halfLength - frontCar.aiTransform.position.z - halfLength;

                if (distance < 25f)
                {
                    speed = Mathf.Lerp(speed, frontCar.speed - 3f, 10f / (10f + Mathf.Max(0f, distance * 10f)));

                    switchStops(true);
                }
			}
			else
			{
				switchStops(false);
			}
		}
    }

    public void switchStops(bool isOn)
    {
        // stopsLeft's state decides whether anything changes; both lights are always set together.
        if (stopsLeft.enabled != isOn)
        {
            stopsLeft.enabled = isOn;
            stopsRight.enabled = isOn;
        }
    }

    public void switchSignals(bool isOn)
    {
        // Only blinkerLeft is checked for null before both blinkers are set.
        if (blinkerLeft != null)
        {
            blinkerLeft.enabled = isOn;
            blinkerRight.enabled = isOn;
        }
    }
	
	/// <summary>
	/// Outer lanes always move inward, and in TWOLANES lane 2 always moves to 3. Otherwise
	/// Random.Range(0, 2) gives 0 or 1 with equal chance, choosing the lower or the higher
	/// neighbour.
	/// </summary>
	int findLaneToSwitch()
	{
        if (currentLaneIndex == 0)
            return 1;
        else if (currentLaneIndex == 3)
            return 2;
        else if (currentLaneIndex == 2 && ApplicationController.laneType == LaneType.TWOLANES)
            return 3;

		if (Random.Range(0, 2) == 1)
			return currentLaneIndex + 1;
		return currentLaneIndex - 1;
	}

    void handleLaneChange()
    {
        if (willSwitchLane && !didSwitchLane)
        { 
			// distanceToPlayer goes negative once the car is behind the player, so cars behind
			// also pass this test.
			if (distanceToPlayer < 77f)
			{
				int laneToSwitch = findLaneToSwitch();
                if (laneToSwitch != currentLaneIndex)
                {
					didSwitchLane = true;
					
					// Asks for any car in the target lane around positionZ, passing the half
					// lengths and the −55 and 110 window; the car moves only when none is found.
					AIController otherCar = trafficController.getAICarInArea(laneToSwitch, positionZ, halfLength, halfLength, -55f, 110f);
					if (otherCar == null)
					   changeLane(laneToSwitch);
				}
			}
        }
    }

    private void changeLane(int newLaneIndex)
    {
        // The lane index changes at once, and the coroutine reads its target x from lanePositions
        // on every frame.
        currentLaneIndex = newLaneIndex;
        laneChangeMovementBeginTime = Time.time;
        previousLanePosition = aiTransform.position.x;
        StartCoroutine(changeLaneMovement());
    }

    private IEnumerator changeLaneMovement()
    {
        while (Time.time <= laneChangeMovementBeginTime + laneChangeDuration)
        {
            float elapsedTime = Time.time - laneChangeMovementBeginTime;
            float newX = trafficController.lanePositions[currentLaneIndex];
            // The blinker flashes on the side the car moves toward: a smaller x means left.
            if (_canBlink && newX < previousLanePosition)
            {
                if ((elapsedTime % (blinkerDuration * 2)) < blinkerDuration)
                {
                    if (!blinkerLeft.enabled)
                        blinkerLeft.enabled = true;
                }
                else
                {
                    if (blinkerLeft.enabled)
                        blinkerLeft.enabled = false;
                }
            }
            else if (_canBlink)
            {
                if ((elapsedTime % (blinkerDuration * 2)) < blinkerDuration)
                {
                    if (!blinkerRight.enabled)
                        blinkerRight.enabled = true;
                }
                else
                {
                    if (blinkerRight.enabled)
                        blinkerRight.enabled = false;
                }
            }

            Vector3 newPosition = aiTransform.position;
            // t runs from 0 to 1 over 3 s, so 1.5 s in, the car is halfway between the two lane
            // centres.
            newPosition.x = Mathf.Lerp(previousLanePosition, newX, ((Time.time - laneChangeMovementBeginTime)) / laneChangeDuration);
            aiTransform.position = newPosition;
            yield return null;
        }

        // Both blinkers are switched off after the move so none stays lit.
        if (_canBlink)
        {
            blinkerLeft.enabled = false;
            blinkerRight.enabled = false;
        }
    }

    public Rect rect
    {
        get
        {
            // The footprint in the ground plane: Rect x is world x and Rect y is world z.
            return new Rect(aiTransform.position.x - halfWidth, aiTransform.position.z - halfLength, halfWidth * 2, halfLength * 2);
        }
    }

    void checkCollisions()
    { 
        if (rect.Overlaps(carController.rect))
        {   
            if (lastCollision == CollisionType.NONE)
            {
                // These are penetration depths on each axis; the shallower axis picks the side.
                // Example: AI x 0–2, z 10–14 and player x 1.5–3.5, z 5–11 give min z depth 1 and
                // min x depth 0.5. The x axis wins, and since the AI centre x of 1 is not above
                // 2.5, the result is LEFT.
                float rightx1 = carController.rect.max.x - rect.min.x;
                float rightx2 = rect.max.x - carController.rect.min.x;
                float upy1 = rect.max.y - carController.rect.min.y;
                float upy2 = carController.rect.max.y - rect.min.y;

                if (Mathf.Min(upy1, upy2) < Mathf.Min(rightx2, rightx1))
                {
                    if (rect.center.y > carController.rect.center.y)
                        lastCollision = CollisionType.FRONT;
                    else
                        lastCollision = CollisionType.BACK;   
                }
                else
                {
                    if (rect.center.x > carController.rect.center.x)
                        lastCollision = CollisionType.RIGHT;
                    else
                        lastCollision = CollisionType.LEFT;
                }
                carController.AIColliderEnter(lastCollision, this);
            }
            else
            {
                // Later overlapping frames repeat the side chosen on the first frame rather than
                // choosing again.
                carController.AIColliderStay(lastCollision, this);
            }
        }
        else
        {
            if (lastCollision != CollisionType.NONE)
            {
                lastCollision = CollisionType.NONE;
                carController.AIColliderExit();
            }
        }
    }
    #endregion

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so the overlap test uses this frame's
    /// positions.
    /// </summary>
    void LateUpdate()
    {
		if (!isActive)
			return;
        
        checkCollisions();
    }

	void Update()
	{
		if (!isActive)
			return;

        Vector3 newPosition = aiTransform.position;
        if (isSameDirection)
            newPosition.z += speed * Time.deltaTime * 0.52f;
        else
            newPosition.z -= speed * Time.deltaTime * 0.52f;
        aiTransform.position = newPosition;

		if (isCrashed) { 
            if (speed > 0f)
            {
                // A crashed car loses 20 speed per second down to 0; from 60 it stops in 3 s.
                speed = Mathf.Max(0f, speed - Time.deltaTime * 20f);
                
                if (isSameDirection)
                {
                    aiTransform.Rotate(new Vector3(0f, yRotation * 5f * Time.deltaTime, 0f), Space.World);
                    aiTransform.position += new Vector3(yRotation * Time.deltaTime, 0f, 0f);
                }
            }

            if (_canBlink)
            {
                float elapsedTime = Time.time - signalsBeginTime;
                if ((elapsedTime % (blinkerDuration * 2)) < blinkerDuration)
                {
                    blinkerLeft.enabled = true;
                    blinkerRight.enabled = true;
                }
                else
                {
                    blinkerLeft.enabled = false;
                    blinkerRight.enabled = false;
                }
            }
		}

        positionZ = aiTransform.position.z;
        playerPositionZ = playerTransform.position.z;
        // This is the car's front bumper relative to the player's pivot; it is negative once the
        // front has fallen behind the player.
        distanceToPlayer = positionZ - playerPositionZ + halfLength;

        checkFrontCar();

        // A near-pass check runs at most once per car, only at player speed above 100 outside
        // FREE_RIDE. It needs status NORMAL, positive z, and the car's front at least 0.5 behind
        // the player.
        if (carController.currentSpeed > 100 && ApplicationController.gameType != GameType.FREE_RIDE && GameController.carStatus == CarStatus.NORMAL && canGiveScore && positionZ > 0f && distanceToPlayer < -0.5f)
        {
            distanceX = Mathf.Abs(aiTransform.position.x - playerTransform.position.x);
            canGiveScore = false;
            // The limit is the sum of both half widths plus 0.8; with two half widths of 1 it is
            // 2.8. The sign passed on is +1 when this car is on the player's right (greater x).
            if (distanceX < halfWidth + carController.halfWidth + 0.8f)
            {
                if (aiTransform.position.x > playerTransform.position.x)
                    GameController.playerMadeNearPass(1f);
                else
                    GameController.playerMadeNearPass(-1f);

                SoundController.instance.playFromPool(AudioType.NEAR_PASS);
            }
        }

		if (isSameDirection)
			handleLaneChange();

        // A car that has almost stopped or left the x range from −6 to 6 blinks for 1 s before it
        // is recycled.
        if (speed < 5 || aiTransform.position.x > 6f || aiTransform.position.x < -6f )
        {
            
            if (currentBlinkDuration > singleblinkDuration)
            {
                for (int i = 0, len = renderers.Length; i < len; i++) {
                    renderers[i].enabled = !renderers[i].enabled;
                }
                currentBlinkDuration = 0f;
            }
            currentBlinkDuration += Time.deltaTime;
            totalBlinkDuration += Time.deltaTime;

            if (totalBlinkDuration >= invulnerableDuration)
            {
                trafficController.makeReusable(this);
            }
        }
        else
        {
            // Otherwise the car is recycled once it is more than 15 behind the player or more than
            // 225 ahead.
            if (aiTransform.position.z < playerTransform.position.z - 15 || aiTransform.position.z > playerTransform.position.z + 225)
            {
                trafficController.makeReusable(this);
            }  
        } 
    }
}
