using UnityEngine;

/// <summary>
/// Just an util script used in the demo scene.
/// </summary>
public class WFX_Demo_Wall : MonoBehaviour
{
	/// <summary>
	/// Must be assigned, otherwise a click that hits throws when spawning.
	/// </summary>
	public WFX_Demo demo;

	void OnMouseDown ()
	{
		RaycastHit hit = new RaycastHit ();
		// Only this object's collider is tested, so other colliders in front cannot block the hit.
		if (GetComponent<Collider> ().Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 9999f)) {
			var go = demo.spawnParticle ();
			go.transform.position = hit.point;
			// Points the particle's forward axis along the surface normal, so the effect faces out
			// of the wall.
			go.transform.rotation = Quaternion.FromToRotation (Vector3.forward, hit.normal);
		}
	}

}
