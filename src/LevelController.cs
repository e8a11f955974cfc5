using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's theme: sky, light zones, light tint, and the road pieces, which leapfrog ahead of
/// the camera so the road never ends. The road's triggers mark where dark stretches start and end.
/// </summary>
public class LevelController : MonoBehaviour
{
	public Texture skyboxTexture;
	public Transform lightZoneTransform;
	public Transform darkZoneTransform;

	/// <summary>
	/// Multiplies the car colours; white leaves them as they are.
	/// </summary>
	public Color lightTint = Color.white;

	/// <summary>
	/// Laid end to end along z, each roadPieceLength long, with its origin at its near end.
	/// </summary>
	public Road[] roadPieces;
	public float roadPieceLength;

	public static LevelController instance { get; private set; }

	private Vector3[] startPositions;
	private BaseTrigger[] triggers;
	private Dictionary<GameObject, TriggerType> carZones = new Dictionary<GameObject, TriggerType>();

	void Awake ()
	{
		instance = this;
		startPositions = new Vector3[roadPieces.Length];
		for (int i = 0; i < roadPieces.Length; i++)
		{
			startPositions[i] = roadPieces[i].transform.position;
		}
		triggers = GetComponentsInChildren<BaseTrigger>();
	}

	public Color adjustedColor (Color color)
	{
		return new Color(color.r * lightTint.r, color.g * lightTint.g, color.b * lightTint.b, color.a);
	}

	public void resetLevel ()
	{
		for (int i = 0; i < roadPieces.Length; i++)
		{
			roadPieces[i].transform.position = startPositions[i];
		}
	}

	/// <summary>
	/// A piece wholly behind the camera's near limit moves forward by the whole road's length, to
	/// just after the piece that was last.
	/// </summary>
	void LateUpdate ()
	{
		updateZone(CarController.instance.gameObject);
		foreach (AIController ai in TrafficController.instance.cars)
		{
			if (ai.isActive)
				updateZone(ai.gameObject);
		}

		float nearLimit = CameraController.instance.cameraNearLimit;
		float roadLength = roadPieceLength * roadPieces.Length;

		for (int i = 0; i < roadPieces.Length; i++)
		{
			Transform pieceTransform = roadPieces[i].transform;
			Vector3 position = pieceTransform.position;
			if (position.z + roadPieceLength < nearLimit)
			{
				pieceTransform.position = new Vector3(position.x, position.y, position.z + roadLength);
			}
		}
	}

	/// <summary>
	/// A car that has passed a trigger into another zone is told so; every car starts in the light.
	/// </summary>
	private void updateZone (GameObject car)
	{
		TriggerType zone = zoneAt(car.transform.position.z);
		TriggerType lastZone;
		if (!carZones.TryGetValue(car, out lastZone))
			lastZone = TriggerType.LIGHT_ZONE;
		if (zone != lastZone)
		{
			carZones[car] = zone;
			car.SendMessage(zone == TriggerType.DARK_ZONE ? "enterDarkZone" : "enterLightZone");
		}
	}

	/// <summary>
	/// The zone of the nearest trigger behind this point; light where there is none.
	/// </summary>
	private TriggerType zoneAt (float z)
	{
		TriggerType zone = TriggerType.LIGHT_ZONE;
		float nearestZ = float.MinValue;
		foreach (BaseTrigger trigger in triggers)
		{
			float triggerZ = trigger.transform.position.z;
			if (triggerZ <= z && triggerZ > nearestZ)
			{
				nearestZ = triggerZ;
				zone = trigger.triggerType;
			}
		}
		return zone;
	}
}
