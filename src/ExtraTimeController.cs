/*
 * Recycles a pool of extra-time strips ahead of the camera. Update places the next strip once the
 * camera's far limit plus 10 passes the planned start z. resetExtraTimes parks every strip and
 * restarts the spacing at z 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtraTimeController : MonoBehaviour {

	public List<ExtraTime> extraTimes;
	public float[] lanePositions;
	
	private float nextExtraTimeStartingZ = 100.0f;

	private static ExtraTimeController _instance;
	public static ExtraTimeController instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType<ExtraTimeController>();
			}
			return _instance;
		}
	}

	void Update ()
	{
		if (CameraController.instance.cameraFarLimit + 10.0f > this.nextExtraTimeStartingZ)
		{
			// Each strip is 5–100 long and followed by a gap of 100–500. For example, starting at
			// 100 with length 30 and gap 200, the next strip starts at 330.
			float length = Random.Range(5.0f, 100.0f);
			this.putExtraTimeAtZ(this.nextExtraTimeStartingZ, length);
			this.nextExtraTimeStartingZ += length + Random.Range(100.0f, 500.0f);
		}
	}

	public void resetExtraTimes()
	{
		this.nextExtraTimeStartingZ = 100.0f;

		foreach(ExtraTime et in this.extraTimes)
		{
			// Parks every strip far behind the start, and rebuilds its rect there, so none overlaps
			// the car until it is placed again.
			et.transform.position = new Vector3(0.0f, 0.0f, -2000.0f);
			et.changeSize(et.length);
		}
	}
	
	void putExtraTimeAtZ(float startingZ, float length)
	{
		// Takes the first strip and moves it to the end of the list, so strips are reused in turn.
		ExtraTime head = this.extraTimes[0];
		head.carController = CarController.instance;
		if (!head.enabled) head.enabled = true;
		this.extraTimes.RemoveAt(0);
		this.extraTimes.Add(head);

		// Integer Random.Range excludes 4 and picks index 0–3, so lanePositions needs at least
		// four entries.
		head.transform.position = new Vector3 (this.lanePositions[Random.Range(0, 4)], 0.02f, startingZ);
		head.changeSize(length);
	}
}
