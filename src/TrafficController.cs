using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the road ahead of the player filled with AI cars from a pool. Cars are made from the
/// prefabs as the pool needs them and are reused once AIController hands them back.
/// </summary>
public class TrafficController : MonoBehaviour
{
	/// <summary>
	/// New cars appear this far ahead of the player: past the camera's far limit (100 ahead of the
	/// camera) and short of the 225 at which AIController hands a car back.
	/// </summary>
	private const float spawnNearZ = 110f;
	private const float spawnFarZ = 220f;

	/// <summary>
	/// The free space kept before and behind a new car in its lane.
	/// </summary>
	private const float spawnGap = 20f;

	private const float minSpeed = 40f;
	private const float maxSpeed = 70f;

	// Free ride: freeModeSpeed 0..1 picks the traffic speed between these.
	private const float minFreeModeSpeed = 20f;
	private const float maxFreeModeSpeed = 120f;

	public GameObject[] carPrefabs;

	/// <summary>
	/// x of lanes 0 to 3, left to right. On a two-way road lanes 0 and 1 come towards the player.
	/// </summary>
	public float[] lanePositions;
	public int maxAICount;

	public static TrafficController instance { get; private set; }

	public List<AIController> cars = new List<AIController>();

	void Awake ()
	{
		instance = this;
	}

	void Update ()
	{
		float playerZ = CarController.instance.transform.position.z;

		int activeCount = 0;
		for (int i = 0; i < cars.Count; i++)
		{
			if (cars[i].isActive)
				activeCount++;
		}

		// A car that finds its spot taken is tried again next frame.
		for (int i = activeCount; i < maxAICount; i++)
		{
			addCar(playerZ);
		}
	}

	private void addCar (float playerZ)
	{
		AIController car = getReusableCar();

		int laneIndex = Random.Range(0, lanePositions.Length);
		float z = playerZ + Random.Range(spawnNearZ, spawnFarZ);
		if (getAICarInArea(laneIndex, z, car.halfLength, car.halfLength, -spawnGap, spawnGap) != null)
			return;

		bool isSameDirection = ApplicationController.laneType != LaneType.TWOLANES || laneIndex >= 2;

		car.currentLaneIndex = laneIndex;
		car.setSameDirection(isSameDirection);
		car.aiTransform.position = new Vector3(lanePositions[laneIndex], car.aiTransform.position.y, z);

		if (ApplicationController.gameType == GameType.FREE_RIDE)
			car.speed = Mathf.Lerp(minFreeModeSpeed, maxFreeModeSpeed, GameController.instance.freeModeSpeed) * Random.Range(0.9f, 1.1f);
		else
			car.speed = Random.Range(minSpeed, maxSpeed);

		// Only cars going the player's way change lanes, one in four of those that may.
		car.willSwitchLane = isSameDirection && car.canSwitchLane && Random.Range(0, 4) == 0;
		car.didSwitchLane = false;
		car.canGiveScore = true;
		car.isCrashed = false;
		car.yRotation = 0f;
		car.currentBlinkDuration = 0f;
		car.totalBlinkDuration = 0f;
		for (int i = 0; i < car.renderers.Length; i++)
		{
			car.renderers[i].enabled = true;
		}
		car.switchStops(false);
		car.switchSignals(false);

		car.isActive = true;
		car.gameObject.SetActive(true);
	}

	/// <summary>
	/// A random free car of the pool, or a new one from a random prefab when all are in use.
	/// </summary>
	private AIController getReusableCar ()
	{
		int start = Random.Range(0, cars.Count);
		for (int i = 0; i < cars.Count; i++)
		{
			AIController car = cars[(start + i) % cars.Count];
			if (!car.isActive)
				return car;
		}

		GameObject carGO = Instantiate(carPrefabs[Random.Range(0, carPrefabs.Length)]) as GameObject;
		AIController newCar = carGO.GetComponent<AIController>();
		newCar.trafficController = this;
		newCar.Setup();
		carGO.SetActive(false);
		cars.Add(newCar);
		return newCar;
	}

	/// <summary>
	/// The nearest active car ahead of ai in its lane going its way, or null.
	/// </summary>
	public AIController getNextCar (AIController ai)
	{
		AIController nextCar = null;
		float nearestDistance = float.MaxValue;
		float z = ai.aiTransform.position.z;

		for (int i = 0; i < cars.Count; i++)
		{
			AIController car = cars[i];
			if (car == ai || !car.isActive || car.currentLaneIndex != ai.currentLaneIndex || car.isSameDirection != ai.isSameDirection)
				continue;

			float distance;
			if (ai.isSameDirection)
				distance = car.aiTransform.position.z - z;
			else
				distance = z - car.aiTransform.position.z;

			if (distance > 0f && distance < nearestDistance)
			{
				nearestDistance = distance;
				nextCar = car;
			}
		}
		return nextCar;
	}

	/// <summary>
	/// An active car in that lane with any part between z - back + fromOffset and
	/// z + front + toOffset, or null. Example: z 100, front and back 2, offsets -55 and 110 look
	/// from 43 to 212.
	/// </summary>
	public AIController getAICarInArea (int laneIndex, float z, float front, float back, float fromOffset, float toOffset)
	{
		float areaStart = z - back + fromOffset;
		float areaEnd = z + front + toOffset;

		for (int i = 0; i < cars.Count; i++)
		{
			AIController car = cars[i];
			if (!car.isActive || car.currentLaneIndex != laneIndex)
				continue;

			float carZ = car.aiTransform.position.z;
			if (carZ + car.halfLength >= areaStart && carZ - car.halfLength <= areaEnd)
				return car;
		}
		return null;
	}

	public void makeReusable (AIController ai)
	{
		ai.isActive = false;
		ai.gameObject.SetActive(false);
	}

	public void resetTraffic ()
	{
		for (int i = 0; i < cars.Count; i++)
		{
			if (cars[i].isActive)
				makeReusable(cars[i]);
		}
	}
}
