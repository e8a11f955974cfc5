/*
 * Stretches a road strip mesh to a given length and keeps a matching ground rectangle. Update
 * compares that rectangle with the car's rectangle and tells the car controller when the car
 * enters or leaves it. changeSize sets both the rectangle and the car reference, so it must run
 * before Update has a car to test against.
 */
using UnityEngine;
using System.Collections;

public class ExtraTime : MonoBehaviour {

	[Range(0.0f, 100.0f)]
	public float length = 10.0f;
	private ArrayList nearEndVertices = new ArrayList { 2, 3, 10, 11 };
	private ArrayList farEndVertices = new ArrayList { 6, 7 };
	private ArrayList yEndUVS = new ArrayList { 2, 3 };
	private float halfWidth = 1.59f;
	public CarController carController;
	public Rect rect;
	private bool wasColliding;

	void Start () {
		this.gameObject.GetComponent<MeshFilter>().mesh.MarkDynamic();
	}
	
	public void changeSize(float newLength)
	{
		this.length = newLength;
		this.carController = CarController.instance;
		Mesh mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Vector2[] uv = mesh.uv;
		
		for(int index = 0; index < vertices.Length; index++)
		{
		
			// Only the listed vertex indices move along z. The far pair ends up 0.4 beyond the
			// others.
			if ( nearEndVertices.IndexOf(index) >= 0)
				vertices[index].z = newLength;
			if ( farEndVertices.IndexOf(index) >= 0 )
				vertices[index].z = newLength + 0.4f;

			// UV y grows with length so the texture repeats every 4 units; a length of 10 gives
			// 2.5.
			if ( yEndUVS.IndexOf(index) >= 0 )
				uv[index].y = 0.25f * newLength;
		}
		
		mesh.vertices = vertices;
		mesh.uv = uv;

		mesh.RecalculateBounds();
		// The rect lies in the x-z plane, with its y holding world z. It is 3.18 wide, centred on
		// the strip.
		this.rect = new Rect(this.transform.position.x-this.halfWidth, this.transform.position.z, this.halfWidth*2, newLength);
	}
	
	void Update ()
	{
		if (this.rect.Overlaps(this.carController.rect))
		{
			// The enter and exit calls fire once per transition, not on every overlapping frame.
			if (!this.wasColliding)
			{
				this.wasColliding = true;
				this.carController.ExtraTimeColliderEnter();
			}
		}
		else
		{
			if (this.wasColliding)
			{
				this.wasColliding = false;
				this.carController.ExtraTimeColliderExit();
			}
		}
	}
}
