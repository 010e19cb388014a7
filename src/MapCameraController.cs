/*
 * Pans and zooms a map camera from FingerGestures events. Drags move the camera by the map
 * distance under the finger, and the recent drag steps become momentum on release, which Update
 * decays. When no finger or mouse button is down, Update springs the camera back inside the map
 * bounds. Pinches and ZoomTowards move along a view ray, clamped between the near and far z
 * limits. A gesture that begins on a tk2dButton sets ignoreCurrentInput, which every other handler
 * checks until the next finger down. Update also measures the current zoom against the view at
 * Start and sets BattleButton.ButtonScale from it.
 */
using UnityEngine;
using System.Collections;
using Tyrant.Utils;
using System.Collections.Generic;

public partial class MapCameraController : MonoBehaviour {

    [SerializeField]
    GameObject map;

	private Vector2 startFingerPos;
	private bool dragging;
	private float snapTime;

    //Zoom camera
    public static float ZoomRatio { get { return zoomRatio; } }
    /// <summary>
    /// Static, so it is shared with any other reader; 1 means the same map units per pixel as at
    /// Start.
    /// </summary>
    private static float zoomRatio = 1f;
    [SerializeField]
    float buttonScaleNormalization = 1f;
    /// <summary>
    /// Map units spanned per screen pixel along the bottom screen edge, measured once in Start.
    /// </summary>
    float initialZoomRatio = 1f;

    private bool ignoreCurrentInput = false;

    [SerializeField]
    float boundsLeft;
    [SerializeField]
    float boundsRight;
    [SerializeField]
    float boundsTop;
    [SerializeField]
    float boundsBottom;

    /// <summary>
    /// Written by CheckBounds in pixels: positive means the map extends past that screen edge,
    /// negative means empty space of that size shows inside the screen.
    /// </summary>
    float BoundsScreenLeft;
    float BoundsScreenRight;

    float BoundsScreenTop;
    float BoundsScreenBottom;

    float maxDragMomentum = 0;

    [SerializeField]
    float boundsElasticity = 10f;
    
    [SerializeField]
    float dragDamper = 0.1f;
    int dragInputHistorySize = 10;
    /// <summary>
    /// Keeps at most dragInputHistorySize entries, each a screen delta and the camera move that was
    /// applied for it.
    /// </summary>
    Queue<ScreenWorldPair> recentDragInput = new Queue<ScreenWorldPair>();
    /// <summary>
    /// Average screen pixels per drag event below which a release leaves no momentum.
    /// </summary>
    float minDragMomentumTrigger = 7f;
    Vector3 dragMomentum = Vector3.zero;
    Vector3 velocity = Vector3.zero;
    float momentumDuration = 0.3f;

    bool applyPostInputAdjustments = false;
    bool isPinching = false;

    [SerializeField]
    float springConstant = 0.01f;
    [SerializeField]
    float maxPanMagnitude = 20f;

    [SerializeField]
    public bool enableZoomRatioAdjustment = true;

    struct ScreenWorldPair {
        public Vector2 screen;
        public Vector3 world;

        public ScreenWorldPair(Vector2 s, Vector3 w){
            screen = s;
            world = w;
        }
    }

    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerDown += onFingerDown;
        FingerGestures.OnFingerDragBegin += onFingerDragBegin;
        FingerGestures.OnFingerDragMove += onFingerDragMove;
        FingerGestures.OnFingerDragEnd += onFingerDragEnd;
        FingerGestures.OnPinchMove += onPinchMove;
        FingerGestures.OnPinchBegin += onPinchBegin;
        FingerGestures.OnPinchEnd += onPinchEnd;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerDown -= onFingerDown;
        FingerGestures.OnFingerDragBegin -= onFingerDragBegin;
        FingerGestures.OnFingerDragMove -= onFingerDragMove;
        FingerGestures.OnFingerDragEnd -= onFingerDragEnd;
        FingerGestures.OnPinchMove -= onPinchMove;
        FingerGestures.OnPinchBegin -= onPinchBegin;
        FingerGestures.OnPinchEnd -= onPinchEnd;

        applyPostInputAdjustments = false;
    }

    // Use this for initialization
    void Start () {

        float diff = (ScreenToMapPoint(Vector2.zero) - ScreenToMapPoint(new Vector2(camera.pixelWidth, 0))).magnitude;
        initialZoomRatio = diff / camera.pixelWidth;

        // Every session starts fully zoomed out, at the far limit.
        transform.position = new Vector3(transform.position.x, transform.position.y, farZoomLimit);
	}

    private void onFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // A touch on a button is left to the button, and the whole gesture is then ignored by this
        // camera.
        ignoreCurrentInput = ScreenUtil.PickComponent<tk2dButton>(fingerPos, (Camera.main)) != null;
        if (ignoreCurrentInput)
            return;

        // Stops any leftover momentum as soon as a new touch lands.
        dragMomentum = Vector3.zero;
        applyPostInputAdjustments = true;
    }

    Vector3 initialCameraPosition = Vector3.zero;

    protected void onFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
    {
        if (ignoreCurrentInput)
            return;

        dragging = true;

        startFingerPos = fingerPos.ToWorldPos();
    }

    public Vector3 ScreenToMapPoint(Vector2 screenPoint)
    {
        RaycastHit hit;
        Physics.Raycast(camera.ScreenPointToRay(screenPoint), out hit, 5000f, ~0);
        return hit.point;
    }

    /// <summary>
    /// Bounds are offsets from the map's position, so they follow the map if it moves.
    /// </summary>
    float BoundsLeft { get { return map.transform.position.x + boundsLeft; } }
    float BoundsRight { get { return map.transform.position.x + boundsRight; } }

    float BoundsTop { get { return map.transform.position.y + boundsTop; } }
    float BoundsBottom { get { return map.transform.position.y + boundsBottom; } }

    Vector2 boundsCenter { get { return new Vector2((BoundsLeft + BoundsRight) / 2, (BoundsTop + BoundsBottom) / 2); } }

    public Vector2 GetBoundsQuadrant(Vector3 position) {
        // Each axis gives -1 below the bounds center and 1 otherwise, so a point exactly on the
        // center counts as 1.
        return new Vector2( position.x < boundsCenter.x ? -1 : 1, position.y < boundsCenter.y ? -1 : 1);
    }

    void OnDrawGizmos()
    {
        Color orig = Gizmos.color;
        var corners = new Vector3[] {
            map.transform.position + new Vector3(boundsLeft, boundsTop, 0),
            map.transform.position + new Vector3(boundsRight, boundsTop, 0),
            map.transform.position + new Vector3(boundsRight, boundsBottom, 0),
            map.transform.position + new Vector3(boundsLeft, boundsBottom, 0),
        };

        Gizmos.color = Color.white;
        Gizmos.DrawLine(corners[0], corners[1]);
        Gizmos.DrawLine(corners[1], corners[2]);
        Gizmos.DrawLine(corners[2], corners[3]);
        Gizmos.DrawLine(corners[3], corners[0]);

        // The yellow outline is the bounds grown by boundsElasticity on every side, drawn around
        // the white bounds.
        var elasticCorners = new Vector3[] {
            corners[0] + new Vector3(-boundsElasticity, boundsElasticity, 0),
            corners[1] + new Vector3(boundsElasticity, boundsElasticity, 0),
            corners[2] + new Vector3(boundsElasticity, -boundsElasticity, 0),
            corners[3] + new Vector3(-boundsElasticity, -boundsElasticity, 0),
        };

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(elasticCorners[0], elasticCorners[1]);
        Gizmos.DrawLine(elasticCorners[1], elasticCorners[2]);
        Gizmos.DrawLine(elasticCorners[2], elasticCorners[3]);
        Gizmos.DrawLine(elasticCorners[3], elasticCorners[0]);

        Gizmos.color = orig;
    }

	protected void onFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {

        if (ignoreCurrentInput)
            return;

        // While a pinch runs, and for 0.25 s after it ends, finger moves do not pan.
        if (isPinching)
            return;

        // The negation moves the camera opposite to the finger, so the map point under the finger
        // stays under it.
        Vector3 movedBy = -(ScreenToMapPoint(fingerPos) - ScreenToMapPoint(fingerPos - delta));

        ConstrainToElasticBounds(ref movedBy);

        if (IsValid(movedBy))
            transform.Translate(movedBy);

        // Save the finger movements for streaming position forward after the input ends.
        recentDragInput.Enqueue(new ScreenWorldPair(delta, movedBy));
        if (recentDragInput.Count > dragInputHistorySize)
            recentDragInput.Dequeue();
    }

	public Vector2 CheckBounds ()
	{
        //Screen space is upside down...
        var lowerLeft = camera.WorldToScreenPoint(new Vector3(BoundsLeft, BoundsTop, map.transform.position.z));
        var upperRight = camera.WorldToScreenPoint(new Vector3(BoundsRight, BoundsBottom, map.transform.position.z));        

        // Example: if the bounds' left corner lands at screen x 30, this is -30, meaning a
        // 30-pixel gap shows at the left.
        BoundsScreenLeft = 0 - lowerLeft.x;
        BoundsScreenRight = upperRight.x - camera.pixelWidth;
        BoundsScreenTop = lowerLeft.y - camera.pixelHeight;
        BoundsScreenBottom = 0 - upperRight.y;

        // Only gaps count; a left gap of 30 and a right overhang of 50 give x = -30.
        return new Vector2(Mathf.Min(BoundsScreenLeft, 0) - Mathf.Min(BoundsScreenRight, 0), 
                           Mathf.Min(BoundsScreenBottom, 0) - Mathf.Min(BoundsScreenTop, 0));
	}

    void ClampPanBounds() {
        CheckBounds();
        Vector3 normalizedClamp = Vector3.zero;

        // The pull grows with the square of the gap: a 30-pixel gap with springConstant 0.01 gives
        // 9, and a 100-pixel gap gives 100, which is capped at maxPanMagnitude 20. The right and
        // top checks come later and win when opposite gaps both show.
        if (BoundsScreenLeft < 0)
            normalizedClamp.x = Mathf.Min(maxPanMagnitude, BoundsScreenLeft * BoundsScreenLeft * springConstant);
        if (BoundsScreenRight < 0)
            normalizedClamp.x = -Mathf.Min(maxPanMagnitude, BoundsScreenRight * BoundsScreenRight * springConstant);
        if (BoundsScreenTop < 0)
            normalizedClamp.y = -Mathf.Min(maxPanMagnitude, BoundsScreenTop * BoundsScreenTop * springConstant);
        if (BoundsScreenBottom < 0)
            normalizedClamp.y = Mathf.Min(maxPanMagnitude, BoundsScreenBottom * BoundsScreenBottom * springConstant);

        if (IsValid(normalizedClamp))
            transform.Translate(normalizedClamp);
    }

	bool IsValid(Vector3 vector)
    {
        return ! float.IsNaN(vector.x)
            && ! float.IsInfinity(vector.x)
            && ! float.IsNaN(vector.y)
            && ! float.IsInfinity(vector.y)
            && ! float.IsNaN(vector.z)
            && ! float.IsInfinity(vector.z);
    }

	protected void onFingerDragEnd(int fingerIndex, Vector2 fingerPos)
    {
        if (ignoreCurrentInput)
            return;

        dragging = false;

        // Save the longer-time momentum after the bounds clamp has been applied.
        var dragCount = recentDragInput.Count;
        Vector2 aggregateScreenDelta = Vector2.zero;
        Vector3 aggregateWorldDelta = Vector3.zero;
        Vector3 lastWorldDelta = Vector3.zero;
        // Each pass adds the previous segment's world delta, so the sum leaves out the last one.
        // For segments a, b and c, the sum is a + b, the momentum is (a + b) / 3, and the last
        // step c also seeds the decay velocity and caps the momentum's size.
        while (recentDragInput.Count > 0) {
            var inputSegment = recentDragInput.Dequeue();
            aggregateWorldDelta = aggregateWorldDelta + lastWorldDelta;
            aggregateScreenDelta = aggregateScreenDelta + inputSegment.screen;
            lastWorldDelta = inputSegment.world;
        }
       
        velocity = lastWorldDelta;

        dragMomentum = (aggregateWorldDelta / dragCount);
        maxDragMomentum = lastWorldDelta.magnitude;

        // The threshold uses the screen deltas, so a slow drag ends without a glide however far
        // the camera moved.
        var avgScreenDelta = aggregateScreenDelta / dragCount;
        if (avgScreenDelta.magnitude < minDragMomentumTrigger)
            dragMomentum = Vector3.zero;
    }

    void Update () {
        if (applyPostInputAdjustments) {
            if (dragMomentum != Vector3.zero){
                // The glide never moves faster than the drag's last step, and z is zeroed so
                // momentum never zooms.
                var newDragMomentum = Vector3.ClampMagnitude(dragMomentum, maxDragMomentum);
                ConstrainToElasticBounds(ref newDragMomentum);
                newDragMomentum.z = 0;
                if (IsValid(newDragMomentum))
                    transform.Translate(newDragMomentum);

                // SmoothDamp brings the momentum to zero over roughly momentumDuration seconds.
                dragMomentum = Vector3.SmoothDamp(dragMomentum, Vector3.zero, ref velocity, momentumDuration);
            }

            // The spring-back waits until no touch or mouse button is held, so it does not fight
            // an active drag.
            if (Input.touchCount == 0 && ! Input.GetMouseButton(0)) {
                ClampPanBounds();
            }
        }
        
        if (enableZoomRatioAdjustment) {
            // Example: if 1000 pixels spanned 1000 map units at Start and now span 2000, zoomRatio
            // becomes 2.
            var diff = (ScreenToMapPoint(Vector2.zero) - ScreenToMapPoint(new Vector2(camera.pixelWidth, 0))).magnitude;
            zoomRatio = (diff / camera.pixelWidth) / initialZoomRatio;

            BattleButton.ButtonScale = zoomRatio * (buttonScaleNormalization / 100);
        }
	}

    Vector3 zoomDir;
    float initialPinchDistance;
    float prevAdjustmentDistance;
   
    protected void onPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        if (ignoreCurrentInput)
            return;

        isPinching = true;

        // The zoom heads along the ray through the midpoint between the two fingers.
        var ray = camera.ScreenPointToRay(((fingerPos1 + fingerPos2) / 2));
        zoomDir = ray.direction.normalized;

        initialPinchDistance = prevAdjustmentDistance = Vector2.Distance(fingerPos1, fingerPos2);
        initialCameraPosition = transform.position;
    }

    protected void onPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
    {
        if (ignoreCurrentInput)
            return;

        // Clearing isPinching late keeps a finger still down after the pinch from turning into a
        // pan.
        Invoke("DisablePinch", 0.25f);
    }

    /// <summary>
    /// Camera z stays between -2400 (far) and -1100 (near).
    /// </summary>
    float nearZoomLimit = -1100f;

    float farZoomLimit = -2400f;

    private void DisablePinch() {
        isPinching = false;
    }

    protected void onPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
    {
        if (ignoreCurrentInput)
            return;

        var adjustment = zoomDir * delta * 5f;

        // Divides the z distance to the limit by the cosine of the angle to the camera's forward
        // axis, giving the length along the zoom ray. Example: at z -1200 with a straight-on ray,
        // the near limit is 100 away, so a 150-long step is cut to 100.
        var zMovementToNearPlane = (nearZoomLimit - transform.position.z) / Mathf.Cos(Vector3.Angle(transform.forward, adjustment) * Mathf.Deg2Rad);
        var zMovementToFarPlane = (transform.position.z - farZoomLimit) / Mathf.Cos(Vector3.Angle(transform.forward, adjustment) * Mathf.Deg2Rad);

        var zMovement = Mathf.Sign(adjustment.z) * adjustment.magnitude;
        
        if (adjustment.z > 0 && zMovementToNearPlane < zMovement)
            adjustment = zoomDir * zMovementToNearPlane;
        else if (adjustment.z < 0 && zMovementToFarPlane > zMovement)
            adjustment = zoomDir * zMovementToFarPlane;

        transform.Translate(adjustment);
    }

    public void ZoomTowards(Transform target, float delta) {
        // Overwrites the zoomDir that the pinch handlers also use, then applies the same clamp,
        // aimed at the target's position.
        zoomDir = (target.position - transform.position).normalized;

        var adjustment = zoomDir * delta * 5f;

        var zMovementToNearPlane = (nearZoomLimit - transform.position.z) / Mathf.Cos(Vector3.Angle(transform.forward, adjustment) * Mathf.Deg2Rad);
        var zMovementToFarPlane = (transform.position.z - farZoomLimit) / Mathf.Cos(Vector3.Angle(transform.forward, adjustment) * Mathf.Deg2Rad);

        var zMovement = Mathf.Sign(adjustment.z) * adjustment.magnitude;
        
        if (adjustment.z > 0 && zMovementToNearPlane < zMovement)
            adjustment = zoomDir * zMovementToNearPlane;
        else if (adjustment.z < 0 && zMovementToFarPlane > zMovement)
            adjustment = zoomDir * zMovementToFarPlane;

        transform.Translate(adjustment);
    }
}
