using UnityEngine;

public class FollowCamera : MonoBehaviour {

	private Camera camera;
	private float minX, maxX, minY, maxY, horizontalExtent, verticalExtent;
	public float speed = 0.1f;
	public float orthoZoomSpeed = 0.05f;
	private Vector3 targetPos;

	public GameObject target;
	public Vector3 offset;
	public Vector2 Margin, Smoothing;
    private BoxCollider2D Bounds;
    private Vector2 _min, _max;

	public float minZoom = 1f;
	public float maxZoom = 20f;

	public float mapWidth = 60f;
	public float mapHeight = 40f;
	private float xFactor;
	private float yFactor;

	public float targetRatio = 0.6f;

	private float nativeWidth = 800;
	private float nativeHeight = 600;
		Matrix4x4 guiMatrix;

	public bool isTouch{ get; set; }

	void Awake(){
		// Screen can't be read in a field initializer, so the factors are set here.
		xFactor = Screen.width / 1280f;
		yFactor = Screen.height / 800f;
	}
	void Start () {
        // Expects an instantiated map named "Map(Clone)" with a child "Bounds" holding a
        // BoxCollider2D; all camera clamping below uses that collider's world-space rectangle.
        Bounds = GameObject.Find("Map(Clone)").transform.FindChild("Bounds").GetComponent<BoxCollider2D>();
		camera = Camera.main;

        _min = Bounds.bounds.min;
        _max = Bounds.bounds.max;
		mapWidth = Mathf.Abs (_max.x - _min.x);
		mapHeight = Mathf.Abs (_max.y - _min.y);
        // Largest ortho size that still fits the map width, e.g. map 60 wide at aspect 1.6 gives
        // 0.5 * 60 / 1.6 = 18.75. A map wider than tall is also capped at half its height, so the
        // view never shows past the top and bottom either.
        maxZoom = 0.5f * (mapWidth / Camera.main.aspect);

        if (mapWidth > mapHeight)
        {
            maxZoom = Mathf.Min(maxZoom, 0.5f * mapHeight);
        }

        //if main camera size is greater than max size then set it to max size
	    if (camera.orthographicSize > maxZoom)
	    {
	        camera.orthographicSize = maxZoom;
	    }

		CalculateLevelBounds ();

		// Follows whichever tank BattleManager reports as active when the camera starts.
		target = GameObject.Find ("BattleManager").GetComponent<BattleManager> ().getActiveTank ();
		targetPos = transform.position;

		// Scales an 800x600 layout to the current screen, e.g. 1600x1200 gives scale (2, 2, 1).
		Vector3 scale = new Vector3 (Screen.width/nativeWidth,Screen.height/nativeHeight,1.0f );
		guiMatrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity, scale );
		isTouch = false;
	}

	void Update () {
		// Automatic following pauses while the player is dragging or holding on the scene.
		if (target && !isTouch) {

			float tempX = transform.position.x;
			float tempY = transform.position.y;

			// Only moves on an axis once the target leaves the dead zone given by Margin; the lerp
			// factor Smoothing * deltaTime sets how fast it catches up.
			if (Mathf.Abs(tempX - target.transform.position.x) > Margin.x){
				tempX = Mathf.Lerp(tempX, target.transform.position.x, Smoothing.x * Time.deltaTime);
			}

			if (Mathf.Abs(tempY - target.transform.position.y) > Margin.y){
				tempY = Mathf.Lerp(tempY, target.transform.position.y, Smoothing.y * Time.deltaTime);
			}

			// Half the visible width in world units: ortho size is half the height, times the
			// aspect ratio.
			float cameraSize = camera.orthographicSize * ((float)Screen.width / (float)Screen.height);
            // Keeps the view edges inside the Bounds collider.
            tempX = Mathf.Clamp(tempX, _min.x + cameraSize, _max.x - cameraSize);
			tempY = Mathf.Clamp(tempY, _min.y + camera.orthographicSize, _max.y - camera.orthographicSize);

			transform.position = new Vector3(tempX, tempY, transform.position.z);
		}

		if (Input.touchCount == 1 || Input.GetMouseButtonDown(0)) {
			if (Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Stationary) {
					Ray ray = Camera.main.ScreenPointToRay (new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0));
					RaycastHit hit;
					if (Physics.Raycast (ray, out hit)) {
						// Layer 5 is Unity's built-in UI layer; a held touch on anything else
						// counts as a manual camera hold.
						if (hit.collider.gameObject.layer != 5) {
							isTouch = true; 
						} else {
							isTouch = false;
						}
					}
				}
			}
			if (Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Ended) {
					isTouch = false;
				}
			}
			if (Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					isTouch = true;
					Vector2 pos = Input.GetTouch (0).deltaPosition;
					// Drag moves the camera opposite to the finger so the scene appears to follow
					// it.
					transform.Translate (-pos.x * speed, -pos.y * speed, 0);
					float cameraSize = camera.orthographicSize * ((float)Screen.width / (float)Screen.height);
					transform.position = new Vector3 (Mathf.Clamp (transform.position.x, _min.x + cameraSize, _max.x - cameraSize),
						Mathf.Clamp (transform.position.y, _min.y + camera.orthographicSize, _max.y - camera.orthographicSize), transform.position.z);
					CalculateLevelBounds ();
				}
			}
			// When the target is an aim marker, the touch repositions it. A mouse click with no
			// touch leaves it where it is.
			if (target != null && target.name.Contains ("Aim") && IsPointerAtUI () == false && Input.touchCount > 0) {

				// The first placement strips the marker's children and Animator.
				if (target.transform.childCount > 0) {
					for (int i = 0; i < target.transform.childCount; i++) {
						Destroy (target.transform.GetChild (i).gameObject);
					}
					Destroy (target.GetComponent<Animator> ());             
				}
				// A zero direction makes the 2D raycast a point test at the touch's world
				// position; where it hits no collider, the marker stays where it is.
				RaycastHit2D hitTouch = Physics2D.Raycast (Camera.main.ScreenToWorldPoint(Input.touches [0].position), -Vector2.zero);
				Vector2 pos = hitTouch.collider != null ? hitTouch.point : (Vector2)target.transform.position;
					
				// z of -10 sets the marker's depth.
				target.transform.position = new Vector3 (pos.x, pos.y, -10);
				if (BattleManager.isMP) {
					FindObjectOfType<MultiplayerManager> ().aimPos = new Vector3 (pos.x, 0);
					FindObjectOfType<MultiplayerManager> ().SendArtilleryAimPosition (pos.x);
				}


			}
		}
		if (Input.touchCount == 2) {
			DoubleTouchZoom ();
		}
	}

	bool IsPointerAtUI()
	{
		bool stop = false;    
		// Reports true only when the currently selected UI object sits on layer 5.
		if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null) {

			if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.layer == 5 ) {
				stop = true;          

			}
		}
		return stop;
	}


	//Pinch Support For Mobile
	void DoubleTouchZoom()
	{
		// Pinching cancels drag mode so following resumes afterwards.
		isTouch = false;
		Vector2 screenSize = new Vector2(camera.pixelWidth, camera.pixelHeight);
		
		//Store both touches.
		Touch touchZero = Input.GetTouch(0);
		Touch touchOne = Input.GetTouch(1);
		
		//Find the position in the previous frame of each touch.
		Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
		
		//Find the magnitude of the vector (the distance) between the touches in each frame.
		float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
		float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
		
		//Find the difference in the distances between each frame.
		float deltaMagDiff = prevTouchDeltaMag - touchDeltaMag;

		// Shifts the camera so the previous pinch midpoint is the anchor; together with the
		// opposite shift after resizing, the zoom centres under the fingers.
		camera.transform.position += camera.transform.TransformDirection((touchZeroPrevPos + touchOnePrevPos - screenSize) * camera.orthographicSize / screenSize.y);

		//adjust the camera's ortho size by this value
		camera.orthographicSize += deltaMagDiff * orthoZoomSpeed;
		
		//ensure it stays within the max and min tolerances
		camera.orthographicSize = Mathf.Clamp (camera.orthographicSize, minZoom, maxZoom - 0.001f);
		
		//zoom to where the midpoint between your touches is... 
		camera.transform.position -= camera.transform.TransformDirection((touchZero.position + touchOne.position - screenSize) * camera.orthographicSize / screenSize.y);
	}

	/// <summary>
	/// Edges for a map centred on the origin: e.g. size 5 at 16:10 gives a horizontal extent of 8,
	/// so a 60-wide map gives minX -22 and maxX 22.
	/// </summary>
	private void CalculateLevelBounds()
	{
		verticalExtent = camera.orthographicSize;
		horizontalExtent = camera.orthographicSize * Screen.width / Screen.height;
		
		minX = horizontalExtent - mapWidth / 2.0f;
		maxX = mapWidth / 2.0f - horizontalExtent;
		minY = verticalExtent - mapHeight / 2.0f;
		maxY = mapHeight / 2.0f - verticalExtent;
	}

	public void Center(){
	}

	void LateUpdate () {
	}

	void OnDrawGizmos(){
	}

	/// <summary>
	/// The matrix is fixed in Start and does not follow later screen resizes.
	/// </summary>
	public Matrix4x4 GetGUIMatrix(){
		return guiMatrix;
	}

	void OnGUI(){
	}
}
