using UnityEngine;

/// <summary>
/// Just an util script used in the demo scene.
/// </summary>
public class WFX_Demo_RandomDir : MonoBehaviour
{
	public Vector3 min = new Vector3 (0, 0, 0);
	public Vector3 max = new Vector3 (0, 360, 0);

	void Awake ()
	{		
		// Runs once in Awake, so the angle is fixed at creation. The defaults spin only around Y,
		// anywhere from 0 to 360 degrees.
		gameObject.transform.eulerAngles = new Vector3 (Random.Range (min.x, max.x), Random.Range (min.y, max.y), Random.Range (min.z, max.z));
	}

}
