using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour
{
	public int renderQueue;

	// Use this for initialization
	void Start ()
	{
        // Changes the shared material, so every renderer using that material gets this render
        // queue.
        renderer.sharedMaterial.renderQueue = renderQueue;
	}
}
