using UnityEngine;

/// <summary>
/// Just an util script used in the demo scene.
/// </summary>
public class WFX_Demo_DeleteAfterDelay : MonoBehaviour
{
	public float delay = 1.0f;
	
	void Update ()
	{
		// Counts down by frame time, so a delay of 1 removes the object on the first frame after
		// more than one second.
		delay-=Time.deltaTime;
		// A delay of zero or less destroys the object on its first Update.
		if(delay<0) Destroy(gameObject);
	}
}
