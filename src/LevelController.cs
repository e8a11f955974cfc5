using UnityEngine;

/// <summary>
/// The level's theme: sky, light zones, light tint, and the road pieces, which leapfrog ahead of
/// the camera so the road never ends.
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

	void Awake ()
	{
		instance = this;
		startPositions = new Vector3[roadPieces.Length];
		for (int i = 0; i < roadPieces.Length; i++)
		{
			startPositions[i] = roadPieces[i].transform.position;
		}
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
}
