// Controller for racing flares
using UnityEngine;

public class GameFlareController : MonoBehaviour
{

	public	GameStopFlare[]		flares;
	public	GameObject	flarePrefab;

	private	bool		_isOn = false;

	/// <summary>
	/// Creates one flare per entry from flarePrefab and parents it under that entry's container.
	/// toggle and Update read each entry's flare, which this fills in.
	/// </summary>
	public	void	prepare()
	{
		for ( int loop = 0; loop < flares.Length; loop++ )
		{
			GameObject	newFlare = Instantiate( flarePrefab ) as GameObject;
			
			flares[loop].flare = newFlare.transform;
			newFlare.transform.parent = flares[loop].container;
		}
	}

	public	void	toggle( bool isOn )
	{
		_isOn = isOn;

		for ( int loop = 0; loop < flares.Length; loop++ )
			flares[loop].flare.GetComponent<MeshRenderer>().enabled = isOn;
	}

	void	Update()
	{
		if ( _isOn )
		{
			float angle;

			for (int loop = 0; loop < flares.Length; loop++)
			{
				angle = Quaternion.Angle( flares[loop].container.rotation, Camera.main.transform.rotation );

				// Puts each flare 0.45 units from its container, toward the main camera, so it
				// sits on the camera-facing side of its anchor.
				flares[loop].flare.position = flares[loop].container.position + (Camera.main.transform.position-flares[loop].container.position).normalized * 0.45f;

				// Copies the camera's pitch and yaw and negates its roll.
				flares[loop].flare.eulerAngles = new Vector3(	Camera.main.transform.eulerAngles.x,
				                                             	Camera.main.transform.eulerAngles.y,
				                                             	-Camera.main.transform.eulerAngles.z );
			}
		}
	}
}

/// <summary>
/// Pairs an anchor transform with the flare spawned for it; being serializable lets the inspector
/// fill the array.
/// </summary>
[System.Serializable]
public class GameStopFlare
{
	public	Transform	container;
	public	Transform	flare;
}
