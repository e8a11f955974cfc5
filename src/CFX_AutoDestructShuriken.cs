using UnityEngine;
using System.Collections;

/// <summary>
/// CFX Automatically destruct shuriken particle system when it is not alive.<br />
/// Works only with shruken particles.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
		
	public bool OnlyDeactivate; // Should we destroy or deactivate?
		
	/// <summary>
	/// Restarts the check on every enable, so a deactivated object is watched again once it is
	/// reused.
	/// </summary>
	void OnEnable() {
		StartCoroutine("CheckIfAlive");	
	}
		
	IEnumerator CheckIfAlive () {
		while(true) {
			// Polling every half second means removal lags the end of the effect by up to that
			// much.
			yield return new WaitForSeconds(0.5f);
			// Passing true also counts child particle systems, so the object stays until all of
			// them have finished.
			if(!GetComponent<ParticleSystem>().IsAlive(true)) {
				if(OnlyDeactivate) { gameObject.SetActive(false); } else { Destroy(gameObject); }
				break;
			}
		}
	}
}
