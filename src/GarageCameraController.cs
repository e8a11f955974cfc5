// Controller for the camera
using UnityEngine;
using System.Collections;

public class GarageCameraController : MonoBehaviour {

	/// <summary>
	/// The pivot the camera orbits and looks along. The animations move it.
	/// </summary>
	public	Transform		target;
	public	float			zoomSpeed			= 10.0f;
	public	Vector3[]		cameraOrbitPositions;
	public	Vector3			cursorVelocity;
	public	Vector3			cursorSpeed;

	private	Transform		_transform;
	private	Quaternion		initialRotation;
	private	Quaternion		plateRotation;
	private	Quaternion		tireRotation;
	public	float			targetDistance;
	/// <summary>
	/// The current camera distance. LateUpdate eases it toward targetDistance.
	/// </summary>
	public	float			distance;
	public	float			minDistance;
	public	float			maxDistance;
	public	float			_pinchDist;
	public	Vector2			dampening;
	public	bool			canMove			= false;
	public	bool			displayPlate	= false;
	public	bool			displayTire		= false;

	private	CameraType		cameraType;

	private	static	GarageCameraController	_instance;
	
	public static GarageCameraController instance
	{
		get
		{
			if ( _instance == null )
				_instance = FindObjectOfType<GarageCameraController>();
			
			return _instance;
		}
	}

	/// <summary>
	/// The handlers are attached only while the component is enabled and are detached in OnDisable.
	/// </summary>
	private void OnEnable()
	{
		GarageController.bottomMenuExpanded += bottomMenuExpanded;
		DataController.qualityChanged += qualityChanged;
	}
	
	private void OnDisable()
	{
		GarageController.bottomMenuExpanded -= bottomMenuExpanded;
		DataController.qualityChanged -= qualityChanged;
	}
	
	private void	qualityChanged( int newQuality )
	{
		// Sun shafts are enabled at quality 2 and above.
		if ( newQuality >= 2 )
		{
			GetComponent<SunShafts>().enabled = true;
		}
		else
		{
			GetComponent<SunShafts>().enabled = false;
		}
	}

	private	void	bottomMenuExpanded( bool isExpanded )
	{
		if ( isExpanded )
		{
			setCameraType( CameraType.PICKER );
		}
		else
		{
			setCameraType( CameraType.GARAGE );
		}
	}
	
	private	void	Start()
	{
		_transform = transform;
		initialRotation = _transform.rotation;
		// Applies the current quality once so the effect is right before any change event.
		qualityChanged( DataController.instance.qualityLevel );
	}

	/// <summary>
	/// Clears the leftover spin so it does not carry into the new view. PLATE, and any value
	/// without a case, starts no animation.
	/// </summary>
	public	void	setCameraType( CameraType newType )
	{
		cursorVelocity = Vector3.zero;
	
		switch ( newType )
		{
		case CameraType.GARAGE:
			StartCoroutine( cameraAnimationForGarage() );
			break;
		case CameraType.PLAYNOW:
			StartCoroutine( cameraAnimationForPlayNow() );
			break;
		case CameraType.PICKER:
			StartCoroutine( cameraAnimationForPicker() );
			break;
		case CameraType.TIRE:
			StartCoroutine( cameraAnimationForTire() );
			break;
		}
	}

	/// <summary>
	/// Rotation and distance change only when leaving the TIRE or PLATE views; from any other view
	/// only the pivot moves. Free orbit is enabled once the 0.5 s ends.
	/// </summary>
	private	IEnumerator	cameraAnimationForGarage()
	{
		canMove = false;
		
		float		startDistance = distance;
		float		endDistance = 5f;
		Quaternion	targetRotation = Quaternion.Euler( new Vector3(12f, 220f, 0f) );
		Quaternion	startRotation = _transform.rotation;

		Vector3		startPosition = target.localPosition;
		Vector3		endPosition = new Vector3(0f, 0.4f, 0f);

		float	start = Time.time;
		while ( Time.time < start + 0.5f )
		{
			if ( cameraType == CameraType.TIRE || cameraType == CameraType.PLATE )
			{
				targetDistance = endDistance;
				_transform.rotation = Quaternion.Lerp( startRotation, targetRotation, (Time.time-start) / 0.5f );
				distance = Mathf.Lerp( startDistance, endDistance, (Time.time-start) / 0.5f );
			}

			target.localPosition = Vector3.Lerp( startPosition, endPosition, (Time.time-start) / 0.5f );
			yield return new WaitForEndOfFrame();
		}

		cameraType = CameraType.GARAGE;
		canMove = true;
	}

	/// <summary>
	/// canMove is not set back to true here, so orbiting stays off in the play-now view.
	/// </summary>
	private	IEnumerator	cameraAnimationForPlayNow()
	{
		canMove = false;
		
		float		startDistance = distance;
		float		endDistance = targetDistance = 2.48f;
		Quaternion	targetRotation = Quaternion.Euler( new Vector3(2.33f, 327f, 0f) );
		Quaternion	startRotation = _transform.rotation;
		
		Vector3		startPosition = target.localPosition;
		Vector3		endPosition = new Vector3(2.6f, 0.5f, 0.5f);

		float	start = Time.time;
		while ( Time.time < start + 0.5f )
		{
			_transform.rotation = Quaternion.Lerp( startRotation, targetRotation, (Time.time-start) / 0.5f );
			target.localPosition = Vector3.Lerp( startPosition, endPosition, (Time.time-start) / 0.5f );
			distance = Mathf.Lerp( startDistance, endDistance, (Time.time-start) / 0.5f );
			yield return new WaitForEndOfFrame();
		}

		cameraType = CameraType.PLAYNOW;
	}

	/// <summary>
	/// Only the rotation is animated; distance and pivot stay as they were.
	/// </summary>
	private	IEnumerator	cameraAnimationForTire()
	{
		canMove = false;
		
		Quaternion	targetRotation = Quaternion.Euler( new Vector3(3f, 180f, 0f) );
		Quaternion	startRotation = _transform.rotation;

		float	start = Time.time;
		while ( Time.time < start + 0.5f )
		{
			_transform.rotation = Quaternion.Lerp( startRotation, targetRotation, (Time.time-start) / 0.5f );
			yield return new WaitForEndOfFrame();
		}

		canMove = true;

		cameraType = CameraType.TIRE;
	}

	private	IEnumerator	cameraAnimationForPicker()
	{
		canMove = false;
		
		Vector3		startPosition = target.localPosition;
		Vector3		endPosition = new Vector3(0f, 0.3f, 0f);

		float	start = Time.time;
		while ( Time.time < start + 0.5f )
		{
			target.localPosition = Vector3.Lerp( startPosition, endPosition, (Time.time-start) / 0.5f );
			yield return new WaitForEndOfFrame();
		}

		canMove = true;

		cameraType = CameraType.PICKER;
	}

	/// <summary>
	/// A one-finger drag adds to yaw and pitch velocity. A two-finger pinch moves targetDistance by
	/// the change in finger spacing × 0.01 × cursorSpeed.z. For example, fingers going from 300 to
	/// 200 px apart add 1 × cursorSpeed.z, so pinching in moves the camera out.
	/// </summary>
	private	void LateUpdate()
	{
		if ( canMove )
		{
			if ( !GarageController.isScrollerDragging )
			{
				if ( Input.touchCount == 1 )
				{
					cursorVelocity.x += Input.GetTouch(0).deltaPosition.x * cursorSpeed.x * 0.2f;
					cursorVelocity.y -= Input.GetTouch(0).deltaPosition.y * cursorSpeed.y * 0.2f;
				}
	
				if ( Input.touchCount == 2 )
				{
					// The first two-finger frame only records the spacing. Any other touch count
					// resets it to 0, so each pinch starts fresh.
					if ( _pinchDist == 0 )
					{
						_pinchDist = Vector2.Distance( Input.GetTouch(0).position, Input.GetTouch(1).position );
					}
					else
					{
						targetDistance += (_pinchDist - Vector2.Distance( Input.GetTouch(0).position, Input.GetTouch(1).position )) * 0.01f * cursorSpeed.z;
						_pinchDist = Vector2.Distance( Input.GetTouch(0).position, Input.GetTouch(1).position );
					}
	
					if ( targetDistance < minDistance )
					{
						targetDistance = minDistance;
					}
					else if ( targetDistance > maxDistance )
					{
						targetDistance = maxDistance;
					}
				}
				else
				{
					_pinchDist = 0;
				}
			}
	
			_transform.Rotate( new Vector3(0f, cursorVelocity.x * Time.deltaTime, 0f), Space.World );
			// Pitch is applied only if the resulting eulerAngles.x stays strictly between 0° and
			// 60°.
			if ( _transform.eulerAngles.x + cursorVelocity.y * Time.deltaTime < 60f )
			{
				if ( _transform.eulerAngles.x + cursorVelocity.y * Time.deltaTime > 0f )
				{
					_transform.Rotate( new Vector3(cursorVelocity.y * Time.deltaTime, 0f, 0f), Space.Self );
				}
			}
	
			targetDistance = Mathf.Clamp( targetDistance + cursorVelocity.z, minDistance, maxDistance );
	
			// Exponential easing: each frame covers deltaTime × zoomSpeed of the remaining gap.
			distance = Mathf.Lerp( distance, targetDistance, Time.deltaTime * zoomSpeed );
		}
	
		// Damping also runs while canMove is false, so spin decays during the animations.
		cursorVelocity.x = Mathf.Lerp( cursorVelocity.x, 0f, Time.deltaTime * dampening.x );
		cursorVelocity.y = Mathf.Lerp( cursorVelocity.y, 0f, Time.deltaTime * dampening.y );
		
		// angle is |forward·right|, from 0 to 1. diff eases it through a half cosine: 0 gives 0,
		// 0.5 gives 0.5, and 1 gives 1 extra unit of distance.
		float 	angle = Mathf.Abs(Vector3.Dot( camera.transform.forward, Vector3.right ));
		float 	diff = -0.5f * (Mathf.Cos( Mathf.PI * angle) - 1f);
				

		// The position is rebuilt every frame from rotation, distance and pivot, so the animations
		// show even while orbiting is off.
		_transform.position = _transform.rotation * new Vector3( 0f, 0f, -distance - diff ) + target.position;

		// The z velocity is used for one frame only.
		cursorVelocity.z = 0f;
	 }
}
