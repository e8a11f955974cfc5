/*
 * Renders queued objects one per frame through its own camera. cache adds to the queue. Update
 * starts the routine when the queue is non-empty and no routine is running. The routine takes each
 * object, places the camera 50 above and 50 ahead of it with a random x offset of 0–100, looks at
 * it, renders, and waits for the frame's end until the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GPUCacher : MonoBehaviour
{
	public RenderTexture _renderTexture;
	public Camera _camera;
	private List<GameObject> _gameObjectQueue = new List<GameObject>();

	private bool _isRoutineActive=false;

	private static GPUCacher _instance;
	public static GPUCacher instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType<GPUCacher>();
			}
			return _instance;
		}
	}

	public static void cache(GameObject go)
	{
		instance._gameObjectQueue.Add (go);
	}

	IEnumerator cacheRoutine()
	{
		// This flag keeps Update from starting a second routine while one is still draining the
		// queue.
		this._isRoutineActive = true;
		while(this._gameObjectQueue.Count>0)
		{
			GameObject go = this._gameObjectQueue[0];
			this._gameObjectQueue.RemoveAt(0);
			
			_camera.transform.position = go.transform.position + new Vector3(Random.Range(0.0f, 100.0f), 50.0f, 50.0f);
			_camera.transform.LookAt(go.transform);
			_camera.Render();
			yield return new WaitForEndOfFrame();
		}
		
		this._isRoutineActive = false;
	}


	void Update ()
	{
		if (!this._isRoutineActive && this._gameObjectQueue.Count>0)
			this.StartCoroutine(this.cacheRoutine());
	}
}
