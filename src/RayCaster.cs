/*
 * Reads touch input each frame, or the mouse when there are no touches. A release over a collider
 * sends it "Switch". A drag that began on a collider pans Camera.main, and the scroll wheel or a
 * pinch zooms. Start records the camera's position, size and field of view as limits, and panning
 * and zooming both do nothing while CamController.active is false.
 */
using UnityEngine;

public class RayCaster : MonoBehaviour
{

	public float swipeSpeed = 1f;
	public float zoomSpeed = 1f;
	/// <summary>
	/// Finger distance from the previous pinch frame. It is reset whenever either finger begins.
	/// </summary>
	private float prevTwoPointsDistance = 0f;
	/// <summary>
	/// Set only when the press hits a collider and cleared on release, so drags that start on empty
	/// space don't pan.
	/// </summary>
	private bool allowMoveCam = false;
	/// <summary>
	/// Vector2.zero means there is no previous point. The first frame of a drag only records the
	/// position, so the camera doesn't jump.
	/// </summary>
	private Vector2 prevScreenPoint = Vector2.zero;
	private Vector3 cameraDefaultPos;
	private float cameraDefaultSize;
	private float cameraDefaultField;
	private GameObject castedObject;

	void Start ()
	{
		cameraDefaultPos = Camera.main.gameObject.transform.position;
		cameraDefaultSize = Camera.main.orthographicSize;
		cameraDefaultField = Camera.main.fieldOfView;
	}
	
	void Update ()
	{
		Cast();
	}

	private void Cast ()
	{
		if ( Input.touchSupported && Input.touchCount > 0 ) 
		{
			CastTouch();
		}
		else if ( Input.mousePresent ) 
		{
			CastMouse();
		}
	}

	private void CastMouse () 
	{
		// The click is judged at release, whatever the press hit.
		if ( Input.GetMouseButtonDown( 0 ) )
		{
			castedObject = FindHittedObject( Input.mousePosition );
			if ( castedObject != null ) allowMoveCam = true;
		}

		if ( Input.GetMouseButtonUp( 0 ) )
		{
			allowMoveCam = false;
			castedObject = FindHittedObject( Input.mousePosition );
			if ( castedObject != null ) SendOnClick( castedObject );
		}
		
		if ( Input.GetMouseButton( 0 ) )
		{
			// The delta is previous minus current, so the camera moves against the pointer. A 10
			// px move to the right gives x = -10.
			if ( prevScreenPoint != Vector2.zero && Vector2.Distance( prevScreenPoint, Input.mousePosition ) > 0 )
				CameraMove( new Vector3( prevScreenPoint.x - Input.mousePosition.x, prevScreenPoint.y - Input.mousePosition.y ) );
			prevScreenPoint = Input.mousePosition;
		}
		else prevScreenPoint = Vector2.zero;
		
		// cam zoom
		if ( Input.GetAxis( "Mouse ScrollWheel" ) != 0 )
		{
			// Positive axis values raise the field of view or orthographic size.
			CameraZoom( Input.GetAxis( "Mouse ScrollWheel" ) );
		}
	}
	
	private void CastTouch () 
	{
		// one finger swipe
		if ( Input.touchCount == 1 ) 
		{
			if ( Input.touches[0].phase == TouchPhase.Began ) 
			{
				castedObject = FindHittedObject( Input.mousePosition );
				if ( castedObject != null ) allowMoveCam = true;
			}
			
			if ( Input.touches[0].phase == TouchPhase.Ended ) 
			{
				allowMoveCam = false;
				castedObject = FindHittedObject( Input.mousePosition );
				if ( castedObject != null ) SendOnClick( castedObject );
			}
			
			if ( Input.touches[0].phase == TouchPhase.Moved ) 
			{
				if ( prevScreenPoint != Vector2.zero && Vector2.Distance( prevScreenPoint, Input.touches[0].position ) > 0 )
					CameraMove( new Vector3( prevScreenPoint.x - Input.touches[0].position.x, prevScreenPoint.y - Input.touches[0].position.y ) );
				prevScreenPoint = Input.touches[0].position;
			}
			else prevScreenPoint = Vector2.zero;
		}

		// a new pinch measures from its own fingers
		if ( Input.touchCount == 2 && ( Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began ) )
			prevTwoPointsDistance = Vector2.Distance( Input.touches[0].position, Input.touches[1].position );

		// two finger twist
		if ( Input.touchCount == 2 && Input.touches[0].phase == TouchPhase.Moved && Input.touches[1].phase == TouchPhase.Moved ) 
		{
			// Get current distance
			float pointsDistance = Vector2.Distance( Input.touches[0].position, Input.touches[1].position );
			
			// Define delta offset
			Debug.Log( string.Format("{0} - {1} = {2}", prevTwoPointsDistance, pointsDistance, prevTwoPointsDistance - pointsDistance ) );
			// Spreading the fingers gives a negative delta, which shrinks the view. For example,
			// 200 to 220 px gives -20.
			CameraZoom( prevTwoPointsDistance - pointsDistance );
			prevTwoPointsDistance = pointsDistance;
		}
	}

	private GameObject FindHittedObject ( Vector2 pos ) 
	{
		RaycastHit hit = new RaycastHit();
		Ray ray = Camera.main.ScreenPointToRay( pos );
		// some UI is selected
		if ( Physics.Raycast( ray, out hit ) )
		{
			// Hits are ignored while the EventSystem has any UI element selected.
			if ( hit.collider != null && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null )
				return hit.collider.gameObject;
		}
		return null;
	}

	private void SendOnClick ( GameObject target ) 
	{
		// Objects without a Switch method are skipped silently.
		target.SendMessage( "Switch", SendMessageOptions.DontRequireReceiver );
	}

	private void CameraZoom ( float delta )
	{
		if ( !CamController.active ) return;
		bool isOrthographic = Camera.main.isOrthoGraphic;
		// perspective camera
		float val;
		if ( !isOrthographic ) 
		{
			Debug.Log( false );
			// Scaled by fixedDeltaTime and zoomSpeed, so delta -20 with 0.02 and 1 gives -0.4
			// degrees. Values outside 10 to the starting FOV are dropped rather than clamped, so a
			// big step near a bound does nothing.
			val = Camera.main.fieldOfView + delta * Time.fixedDeltaTime * zoomSpeed;
			if ( val >= 10 && val <= cameraDefaultField ) 
				Camera.main.fieldOfView = val;
		}
		// orthographic camera
		else if ( isOrthographic == true ) 
		{
			Debug.Log( true );
			val = Camera.main.orthographicSize + delta * Time.fixedDeltaTime * zoomSpeed;
			if ( val >= 2 && val <= cameraDefaultSize ) 
			{
				Camera.main.orthographicSize = val;
				// Zooming out in orthographic mode moves the camera back to its starting position.
				if ( delta > 0 ) Camera.main.transform.position = cameraDefaultPos;
			}
		}
	}

	private void CameraMove ( Vector3 pos )
	{
		if ( !CamController.active ) return;
		if ( allowMoveCam ) 
		{
			// Translate applies the delta in camera-local axes. An axis is zeroed when the offset
			// after the step (x against x, delta.y against z) would reach the starting size minus
			// the current size plus fixedDeltaTime. With 10 and 6 that allows about 4 units each
			// way.
			Vector3 delta = pos * Time.fixedDeltaTime * swipeSpeed;
			// limit x-axis delta
			if ( Mathf.Abs( Camera.main.gameObject.transform.position.x - cameraDefaultPos.x + delta.x ) >= cameraDefaultSize + Time.fixedDeltaTime - Camera.main.orthographicSize )
				delta.x = 0;
			// limit z-axis delta
			if ( Mathf.Abs( Camera.main.gameObject.transform.position.z - cameraDefaultPos.z + delta.y ) >= cameraDefaultSize + Time.fixedDeltaTime - Camera.main.orthographicSize )
				delta.y = 0;
			// translate the camera using the delta
			Camera.main.transform.Translate( delta );
		}
	}
}
