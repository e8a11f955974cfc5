// Stand-in for the effects pack's demo controller (WFX_Demo): holds the demo's effect prefabs and spawns a copy of
// the current one.
using UnityEngine;

public class WFX_Demo : MonoBehaviour
{
	// The demo's effect prefabs and the index of the one shown now.
	public GameObject[] effects;
	public int currentEffect;

	public GameObject spawnParticle()
	{
		GameObject effect = Instantiate(effects[currentEffect]);
		return effect;
	}
}
