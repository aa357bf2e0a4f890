/*
 * Pages horizontally between several view controllers placed side by side on a world-space canvas
 * by sliding a camera along x, while a bar of buttons and a handle follow the position. Initialize
 * starts InitializeRoutine, which lays the views out in a row and sizes the bar, then
 * CalculateSpecialLocations measures the screen in world units and moves the camera onto the
 * selected view. After that, Update runs a drag state machine each frame: a press waits for a
 * distance and angle threshold, a horizontal drag moves the camera, and release picks a target
 * segment the camera eases toward. The camera's x is the shared state from which every index,
 * ratio and visibility value is derived, and off-screen views are hidden through their CanvasGroup
 * and lifecycle calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using GalraTix;

public class SwipeController : TSViewController
{
    /// <summary>
    /// Set in OnEnable, so it refers to whichever instance was enabled most recently.
    /// </summary>
    public static SwipeController activeController = null;

    /// <summary>
    /// Checked only in the None state: while true, a new press does not begin a drag, but a drag
    /// already under way continues.
    /// </summary>
    public static bool TutorialBlockSwiping;

	/********************* INSPECTOR VARIABLES ************************/
	
	[SerializeField] Camera canvasCamera = null;
	
	[SerializeField] Canvas canvas = null;
	
	[SerializeField] RectTransform buttonContainer = null;
    
 	[SerializeField] RectTransform screenContainer = null;
  	
	[SerializeField] RectTransform scrollBar = null;
	
	[SerializeField] RectTransform handle = null;

	/// <summary>
	/// Shown while a drag is in progress or while Block holds a count, covering the UI so touches
	/// do not reach the views underneath.
	/// </summary>
	[SerializeField] GameObject [] completeUIBlockers = null;
	
	/// <summary>
	/// Paired by index with buttons; every setup loop stops at the shorter of the two lists.
	/// </summary>
	[SerializeField] List<TSViewController> swipeComponentContainers = new List<TSViewController>();
	
	[SerializeField] List<SwipeControllerButton> buttons = new List<SwipeControllerButton>();
	
	/// <summary>
	/// Chooses the starting segment, and its width is used as the width of every screen.
	/// </summary>
	[SerializeField] TSViewController selectedSwipeComponent = null;
	
	[SerializeField] float minVelocityForSnapping = 0.0f;
	/// <summary>
	/// On release, the target moves in the direction of velocity only when |velocity.x| reaches
	/// minVelocityForSnapping and the drag covered at least this many centimetres; otherwise the
	/// position decides.
	/// </summary>
	[SerializeField] float centimeterForVelocitySnapping = 0.0f;

	/// <summary>
	/// Sliding speed per frame is remaining*fraction*dt + pixel*dt; for example, remaining 10,
	/// fraction 5, pixel 2 and dt 0.02 give 1.0 + 0.04 = 1.04 units.
	/// </summary>
	[SerializeField] float fractionMovementPerSecond = 0.0f;
	
	[SerializeField] float pixelMovementPerSecond = 0.0f;
	
	/// <summary>
	/// Fraction of a segment the camera must be off its target, on a slow release, before it moves
	/// on to the neighbouring segment.
	/// </summary>
	[SerializeField] float noVelocityOffsetForTransition = 0.0f;
	
	[SerializeField] float velocityDeminishmentPerSecond = 0.0f;
	
	/// <summary>
	/// Extra width of a fully centred button as a multiple of the base button width.
	/// </summary>
	[SerializeField] float buttonAddedSizeFactor = 0.0f;

	[SerializeField] float centimeterDragThreshold = 0.0f;

	/// <summary>
	/// Divides |dx| before it is compared with |dy|, so larger values demand a more horizontal
	/// drag.
	/// </summary>
	[SerializeField] float dragAngleThreshold = 0.0f;
	
	/**********************************************************/
	
	List<SwipeControllerView> swipeComponents = null;
	
	RectTransform canvasRectTransform = null;
	
	Camera commonUICamera = null;
	
	/// <summary>
	/// Half the gap between screen spacing and visible camera width; it is zero when both are
	/// equal.
	/// </summary>
	float screenPadding { get { return (screenDistance - cameraScreenSize) / 2.0f; } }
    
    /// <summary>
    /// Camera x recorded in CalculateSpecialLocations before the camera moves to its target
    /// segment.
    /// </summary>
    float minXLocation = 0.0f;
    
    /// <summary>
    /// Rightmost camera x a drag can reach: minXLocation plus the clamped range and the padding on
    /// both sides.
    /// </summary>
    float maxXLocation { get { return xLocationRange + minXLocation; } }
    
    float xLocationRange { get { return xLocationClampedRange + screenPadding * 2.0f; } }
    
    /// <summary>
    /// Camera travel between the first and last screen centre; zero with one screen, in which case
    /// the clamped ratio is taken as zero.
    /// </summary>
    float xLocationClampedRange { get { return (swipeComponents.Count - 1) * screenDistance; } }
    
    /// <summary>
    /// Unclamped position ratio whose denominator includes both paddings; with min 0, padding 1,
    /// distance 10 and 3 screens, a camera at 11 gives 10/22 ≈ 0.45, where the clamped version
    /// gives 10/20 = 0.5.
    /// </summary>
    float currentXLocationInRange { get { return (canvasCamera.transform.position.x - minXLocation - screenPadding) / xLocationRange;} }
    
    /// <summary>
    /// Camera x for the centre of targetSegment; with min 0, padding 1 and distance 10, segment 2
    /// gives 21.
    /// </summary>
    float targetXLocation { get { return minXLocation + screenPadding + targetSegment*screenDistance; } }
    
    float componentWidth = 0.0f;
    
    /// <summary>
    /// Index the camera is resting on or sliding toward; it is clamped to the view range on release
    /// and can be -1 if selectedSwipeComponent was not among the views.
    /// </summary>
    int targetSegment = 0;
    
    /// <summary>
    /// Width the scroll bar handle can travel, which is the bar width minus the handle width.
    /// </summary>
    float handleMoveableWidth = 0.0f;
    
    //Touch stuff
    Vector2 firstMousePressLocation = Vector2.zero;
    
    Vector2 lastFrameMouseLocation = Vector2.zero;
    
    /// <summary>
    /// Sum of per-frame pixel deltas (last minus current position), decayed every frame; a finger
    /// moving left adds positive x, which points toward the next segment.
    /// </summary>
    Vector2 velocity = Vector2.zero;
    
    public bool isDragging { get { return dragState == DragState.StartedDragging; } }
    
    DragState dragState = DragState.None;
    
    /// <summary>
    /// Fractional view index derived from the camera; with 3 views, a clamped ratio of 0.5 gives
    /// 1.0.
    /// </summary>
    float currentIndexValueClamped { get { return currentXLocationInRangeClamped * (swipeComponents.Count - 1); } }
    
    float currentIndexValue { get { return currentXLocationInRange * (swipeComponents.Count - 1); } }
    
    /// <summary>
    /// Half-width, in segments, of the window in which views stay shown; with distance 10 and
    /// screen size 8, padding is 1 and the factor is 0.9.
    /// </summary>
    float factorVisibleOnScreen { get { return (cameraScreenSize + screenPadding) / screenDistance; } }
    
    float screenDistance = 0.0f;
    
    float cameraScreenSize = 0.0f;
    
    /// <summary>
    /// Screen pixels per world unit, used to turn finger movement into camera movement.
    /// </summary>
    float mouseToCameraDistanceRatio = 0.0f;
    
    /// <summary>
    /// Drag thresholds converted from centimetres to pixels; if Screen.dpi reports 0, both become 0
    /// and any movement passes them.
    /// </summary>
    float distanceTravelledBeforeMoving = 0.0f;
    
    float distanceTravelledBeforeVelocitySnapping = 0.0f;
    
    bool didStartInitialize = false;
	
	bool isBlocking { get{ return blockingCount > 0; } }
	
	/// <summary>
	/// Nested Block calls each need a matching Unblock before the blockers hide.
	/// </summary>
	int blockingCount = 0;
	
	/// <summary>
	/// Nesting count for DisableViewControllers; views can appear only while it is 0.
	/// </summary>
	int disableCount = 0;
	
	/// <summary>
	/// True while two or more touches are down, or one touch that has not ended.
	/// </summary>
	bool ScreenTouching { get { return Input.touchCount > 1 || (Input.touchCount == 1 && !(Input.GetTouch(0).phase == TouchPhase.Ended)); } }
	
	
	// SWIPE CONTROLLER STATES
    private enum DragState
    {
         None, //the screen is not being interacted with
         ThresholdNotReached, //the screen has queued up a drag event based on initial mouse delta but hasnt reached required threshold yet
         StartedDragging, //the screen was able to start dragging
         PreventedDragging, //the screen has decided to stop dragging due to bad initial move delta
         SlidingToCenter //the screen stopped being dragged around (as a result of dragging)
    }
	
	/// <summary>
	/// Cached because the canvas RectTransform is needed for the screen-to-world conversions in
	/// CalculateSpecialLocations.
	/// </summary>
	void Awake()
    {
    	canvasRectTransform = canvas.transform as RectTransform;
    }
    
    /// <summary>
    /// Polls once per frame until the shared UI camera exists; until then commonUICamera stays
    /// null, and every camera move checks for that.
    /// </summary>
    IEnumerator Start()
    {
        GameObject commonUICameraObject = SceneObjectReference.GetReferenceInScene ("GUI_Common", "GUI_Common Camera");

        while (commonUICameraObject == null)
        {
        	yield return null;
        	commonUICameraObject = SceneObjectReference.GetReferenceInScene ("GUI_Common", "GUI_Common Camera");
        }
        
        commonUICamera = commonUICameraObject.GetComponent<Camera>();
    }
    
    
    void OnEnable()
    {
    	activeController = this;
    }
    
    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public Coroutine Initialize()
    {
    	// Runs once; later calls return null instead of a Coroutine. The object is activated first
    	// because Unity cannot start a coroutine on an inactive GameObject, and InitializeRoutine
    	// restores the original state at its end.
    	if (didStartInitialize)
    	{
    		return null;
    	}
    	
    	didStartInitialize = true;
    	
    	bool gameobjectActive = gameObject.activeSelf;
    	
    	if (!gameobjectActive)
    	{
    		gameObject.SetActive(true);
    	}
    	
    	return StartCoroutine(InitializeRoutine(gameobjectActive));
    }
    
    IEnumerator InitializeRoutine(bool gameobjectActiveOnFinished)
    {

        // Each yield lets a frame pass after the scaler update and after the switch to world space
        // before the widths below are read.
        canvas.GetComponent<CanvasScalerHelper>().ForceUpdateCanvasScaling();
        yield return null;

        canvas.renderMode = RenderMode.WorldSpace;
        yield return null;
        yield return null;
        scrollBar.gameObject.SetActive(true);
                
        foreach(GameObject blocker in completeUIBlockers)
        {
        	blocker.SetActive(false);
        }
        
        blockingCount = 0;
        
        swipeComponents = new List<SwipeControllerView>();
        
		Vector2 currentPosition = new Vector2();
        
		// Lays views left to right: each view's parent rect moves under screenContainer with x
		// anchors at 0 and is placed at a running x, so widths of 1080 give 0, 1080 and 2160.
		for (int i = 0; i < swipeComponentContainers.Count && i < buttons.Count; i++)
		{
			SwipeControllerButton button = buttons[i];
			
			TSViewController controller = swipeComponentContainers[i];

			RectTransform viewRectTransform = controller.transform.parent as RectTransform;
            viewRectTransform.gameObject.transform.SetParent (screenContainer.transform);
			
			Vector2 aMin = viewRectTransform.anchorMin;
			aMin.x = 0.0f;
			viewRectTransform.anchorMin = aMin;
			
	        Vector2 aMax = viewRectTransform.anchorMax;
			aMax.x = 0.0f;
			viewRectTransform.anchorMax = aMax;
			
			viewRectTransform.localPosition = currentPosition;
			
			currentPosition.x += viewRectTransform.sizeDelta.x;
			
			button.Init (i);
			button.onMouseClick += OnButtonClick;
			
			CanvasGroup cg = controller.GetComponent<CanvasGroup>();
			
			// Every view starts shown and enabled; UpdateVisibleScreens later hides those outside
			// the visible window.
			controller.ViewWillAppear(false);
			
			viewRectTransform.gameObject.SetActive(true);
			
			controller.OnViewEnabled();
			
			controller.ViewDidAppear(false);
			
			swipeComponents.Add (new SwipeControllerView() { enabled = true, viewController = controller, canvasGroup = cg });
		}

		componentWidth = UIHelpers.GetWidth(selectedSwipeComponent.transform as RectTransform);
		
		// The container is sized to hold every view at componentWidth.
		float newWidth = componentWidth * swipeComponents.Count;
		
		UIHelpers.SetWidth(screenContainer.transform as RectTransform, newWidth);

		// FindIndex returns -1 when selectedSwipeComponent is not one of the views.
		targetSegment = swipeComponents.FindIndex(i => i.viewController == selectedSwipeComponent);

		float scrollBarWidth = UIHelpers.GetWidth(scrollBar);
		
		float totalBarWidth = UIHelpers.GetWidth(buttonContainer);
		
		// With total 1000, 4 buttons and factor 1, the base width is 200 and the handle is 400;
		// four buttons with one fully centred then fill the bar exactly.
		float baseButtonSizeWidth = totalBarWidth / (buttons.Count + buttonAddedSizeFactor);
		
		float handleWidth = baseButtonSizeWidth * (1.0f + buttonAddedSizeFactor);
		
		UIHelpers.SetWidth(handle, handleWidth);
		
		handleMoveableWidth = scrollBarWidth - handleWidth;

		if (onTargetSegmentChange != null)
		{
			onTargetSegmentChange(targetSegment);
		}
		
		// Must come after the layout above, because it reads componentWidth and targetSegment and
		// then detaches the views from screenContainer.
		CalculateSpecialLocations();
		
		gameObject.SetActive (gameobjectActiveOnFinished);
    }
    
    
    public void Block()
    {
    	// Each call raises the count and shows the blockers again, even if they are already shown.
    	blockingCount++;
    	
    	foreach(GameObject blocker in completeUIBlockers)
		{
			blocker.SetActive(true);
		}
    }

    public void Unblock()
    {
    	// A surplus call is clamped back to 0 with a warning; the blockers hide only when the
    	// count reaches 0.
    	blockingCount--;
    	
    	if (blockingCount < 0)
    	{
    		Debug.LogWarning("Unblock() called with count already at 0!");
    		blockingCount = 0;
    	}
    	
    	if (blockingCount == 0)
    	{
	    	foreach(GameObject blocker in completeUIBlockers)
			{
				blocker.SetActive(false);
			}
		}
    }
    
    public void DisableViewControllers()
    {
    	disableCount++;
    	
    	// Only the first of nested calls disables the camera; UpdateVisibleScreens then hides
    	// every view because disableCount is no longer 0.
    	if (disableCount > 1)
    	{
    		return;
    	}
    	
    	canvasCamera.enabled = false;
    	
    	UpdateVisibleScreens();
    }
    
    public void EnableViewControllers()
    {
    	disableCount--;
    	
    	if  (disableCount < 0)
    	{
    		Debug.LogWarning("EnableViewControllers() called with count already at 0!");
    		disableCount = 0;
    	}
    	
    	// Views are restored and the camera re-enabled only when the last matching call brings the
    	// count back to 0.
    	if (disableCount == 0)
    	{
    		UpdateVisibleScreens();
    		
    		canvasCamera.enabled = true;
    	}
    }
    
    public void JumpToIndex(int index)
	{
		// Validated against buttons.Count rather than the view count; a valid index starts a slide
		// that Update animates, and jumping to the current target does nothing.
		if (index < 0 || index >= buttons.Count)
		{
			Debug.LogWarning("Cannot jump to invalid index " + index);
			return;
		}
		
		if (this.targetSegment == index)
		{
			return;
		}
		
		AudioController.Play ("SfxSwipecontrollerAutoNavigate");
		
		this.targetSegment = index;
		dragState = DragState.SlidingToCenter;
		
		if (onTargetSegmentChange != null)
		{
			onTargetSegmentChange(targetSegment);
		}
	}
    
    void OnButtonClick(SwipeControllerButton swipeButton)
    {
    	// Button navigation is ignored while RewardManager is showing rewards.
    	if (RewardManager.Exists &&  RewardManager.Instance.IsShowingRewards)
    	{
	    	return;
    	}
    	
    	JumpToIndex(swipeButton.index);
    }
    
    /// <summary>
    /// Position ratio clamped to 0..1 over the range between the first and last screen centres;
    /// with distance 10 and 3 views, an offset of 15 past min plus padding gives 0.75.
    /// </summary>
    float currentXLocationInRangeClamped
    {
    	get
    	{
	    	float location = canvasCamera.transform.position.x - minXLocation;
	    	location -= screenPadding;
	    	if (location < 0.0f)
	    	{
	    		location = 0.0f;
	    	}
	    	if (location > xLocationClampedRange)
	    	{
	    		location = xLocationClampedRange;
	    	}
	    	
	    	return xLocationClampedRange > 0.0f ? (location) / xLocationClampedRange : 0.0f;
    	}
    }
    
    
    void CalculateSpecialLocations()
    {
        // Assumes the camera still sits at its starting x: that x becomes minXLocation before the
        // camera is moved onto targetSegment.
        minXLocation = canvasCamera.transform.position.x;
		Vector3 origin = new Vector3 (0.0f, 0.0f);
		Vector3 end = new Vector3 (Screen.width, 0.0f, 0.0f);

		Vector3 originLocal;

		// The left and right screen edges are projected onto the canvas, so their x difference
		// gives the visible width in world units.
		RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRectTransform, (Vector2)origin, canvas.worldCamera, out originLocal);
		
		Vector3 endLocal;
		
		RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRectTransform, (Vector2)end, canvas.worldCamera, out endLocal);
		
		cameraScreenSize = endLocal.x - originLocal.x;
		
		float screensAvailableInCanvas = (canvasRectTransform.sizeDelta.x) / componentWidth;
		
		// With a canvas and a component of equal width, one screen fits the canvas, the distance
		// equals the visible width, and the padding is 0.
		screenDistance = cameraScreenSize / screensAvailableInCanvas;
		
		distanceTravelledBeforeMoving = MathUtils.CentimetersToInches(centimeterDragThreshold) * Screen.dpi;
		distanceTravelledBeforeVelocitySnapping = MathUtils.CentimetersToInches(centimeterForVelocitySnapping) * Screen.dpi;
    
        Debug.LogFormat("Screen DPI {0}", Screen.dpi);
       	Debug.LogFormat("Screen Res {0}:{1}", Screen.width, Screen.height);
		
		mouseToCameraDistanceRatio = Screen.width / cameraScreenSize;
		
		Vector3 newPos = canvasCamera.transform.position;
		 
		newPos.x = newPos.x + screenPadding + (targetSegment * screenDistance);
		
		canvasCamera.transform.position = newPos;
		if (commonUICamera != null)
		{
			commonUICamera.transform.position = newPos;
		}
		
		dragState = DragState.None;
		
		for (int i = 0; i < swipeComponentContainers.Count && i < buttons.Count; i++)
		{
			TSViewController controller = swipeComponentContainers[i];

			RectTransform viewRectTransform = controller.transform.parent as RectTransform;
			
			// Detaching keeps world positions (SetParent's default), so the views stay in their
			// row while the camera moves over them.
			viewRectTransform.SetParent (null);
			
        	controller.GetComponent<Canvas>().sortingOrder = canvas.sortingOrder;
		}
        
        UpdateVisibleScreens();
		UpdateMenuButtonPositionsAndWidths();
	}
    

    void AdjustScreenPositionNew()
    {   
        // These are sequential ifs rather than else-ifs, so a state set by one handler runs its
        // own handler in the same frame; for example, a press moves from None into the threshold
        // check, and a release moves straight into a first sliding step.
        if (dragState == DragState.None)
    	{
    		AdjustScreenPositionNew_DragState_None();
    	}
    	
    	if (dragState == DragState.ThresholdNotReached)
    	{
    		AdjustScreenPositionNew_DragState_ThresholdNotReached();
    	}
    	
    	if (dragState == DragState.StartedDragging)
    	{
    		AdjustScreenPositionNew_DragState_StartedDragging();
    	}
    	
    	if (dragState == DragState.PreventedDragging)
    	{
    		AdjustScreenPositionNew_DragState_PreventedDragging();
    	}
    	
    	if (dragState == DragState.SlidingToCenter)
    	{
    		AdjustScreenPositionNew_DragState_SlidingToCenter();
    	}

        // Stored after the handlers, so the next frame's delta is measured against this frame's
        // pointer position.
        lastFrameMouseLocation = Input.mousePosition;

        // Decays velocity by a fraction proportional to frame time; a rate of 5 at dt 0.02
        // multiplies it by 0.9.
        velocity *= (1 - velocityDeminishmentPerSecond * Time.deltaTime);
	}
	
	void AdjustScreenPositionNew_DragState_None()
	{
		if (isBlocking)
		{
			return;
		}

        if (TutorialBlockSwiping)
        {
            return;
        }
		
		if (!Input.GetMouseButtonDown(0))
		{
			return;
		}

		firstMousePressLocation = Input.mousePosition;
		
		dragState = DragState.ThresholdNotReached;
	}
	
	void AdjustScreenPositionNew_DragState_ThresholdNotReached()
	{
		if (!Input.GetMouseButton(0))
		{
			dragState = DragState.None;
			return;
		}
		
		// Velocity restarts from zero so that only movement after the threshold counts toward a
		// fling.
		velocity = Vector2.zero;
		
        Vector2 startToCurrentDelta = (Vector2)firstMousePressLocation - (Vector2)Input.mousePosition;

        float dragDelta = Mathf.Sqrt(startToCurrentDelta.x*startToCurrentDelta.x + startToCurrentDelta.y*startToCurrentDelta.y);

        if (dragDelta < distanceTravelledBeforeMoving)
        {
        	return;
        }

		// With a threshold of 2, dx 40 and dy 15 compare 20 > 15 and start dragging, while dy 25
		// prevents the drag until release.
		if (Mathf.Abs (startToCurrentDelta.x) / dragAngleThreshold > Mathf.Abs (startToCurrentDelta.y) )
		{
            // Clears the UI selection and shows the blockers so that the gesture does not also act
            // on controls.
            EventSystem.current.SetSelectedGameObject(null);
            
			foreach(GameObject blocker in completeUIBlockers)
			{
				blocker.SetActive(true);
			}  
			 
			dragState = DragState.StartedDragging;
        }
        else
        {
        	
        	dragState = DragState.PreventedDragging;
        }
	}
	
	void AdjustScreenPositionNew_DragState_StartedDragging()
	{
        
			    
		Vector2 currentMoveDelta = lastFrameMouseLocation - (Vector2)Input.mousePosition;
		
		velocity += currentMoveDelta;

		if (Input.GetMouseButtonUp(0))
		{
			
		    Vector2 startToCurrentDelta = (Vector2)firstMousePressLocation - (Vector2)Input.mousePosition;

            float dragDelta = Mathf.Sqrt(startToCurrentDelta.x*startToCurrentDelta.x + startToCurrentDelta.y*startToCurrentDelta.y);
			
			int prevTargetSegment = targetSegment;
			// A slow or short release snaps by position, a fast and long one steps by direction;
			// either way the target moves by at most one segment per release.
			if (Mathf.Abs (velocity.x) < minVelocityForSnapping || distanceTravelledBeforeVelocitySnapping > dragDelta)
			{
				float currentSegmentDelta = Mathf.Abs (targetSegment - currentIndexValueClamped);
				
				// With target 1, clamped index 1.4 and an offset of 0.3, the gap 0.4 exceeds the
				// offset and the target becomes 2.
				if (currentSegmentDelta > noVelocityOffsetForTransition)
				{
					targetSegment += currentIndexValueClamped > targetSegment ? 1 : -1;
				}
			}
			else
			{
				targetSegment += velocity.x > 0.0f ? 1 : -1;
			}
			
			if (targetSegment < 0)
			{
				targetSegment = 0;
			}
			else if (targetSegment > swipeComponents.Count - 1)
			{
				targetSegment = swipeComponents.Count - 1;
			}

			if (prevTargetSegment != targetSegment)
			{
				AudioController.Play ("SfxSwipecontrollerAutoNavigate");
			}
			
			dragState = DragState.SlidingToCenter;
			
			foreach(GameObject blocker in completeUIBlockers)
			{
				blocker.SetActive(false);
			}
		}
		else
		{
			Vector2 newMove = currentMoveDelta;
			           	
			Vector3 newPos = canvasCamera.transform.position;

			// Pixel delta is converted to world units, and the camera moves opposite to the
			// finger, clamped between minXLocation and maxXLocation.
			newMove = newMove / mouseToCameraDistanceRatio;

			newPos.x += newMove.x;

			if (newPos.x < minXLocation)
			{
				newPos.x = minXLocation;
			}

			if (newPos.x > maxXLocation)
			{
				newPos.x = maxXLocation;
			}

			canvasCamera.transform.position = newPos;
			if (commonUICamera != null)
			{
				commonUICamera.transform.position = newPos;
			}
			
			UpdateVisibleScreens();

			UpdateMenuButtonPositionsAndWidths();
		}
	}

	void AdjustScreenPositionNew_DragState_PreventedDragging()
	{
		if (Input.GetMouseButtonUp(0))
		{
			dragState = DragState.None;
		}
	}
	
	void AdjustScreenPositionNew_DragState_SlidingToCenter()
	{
		// A new press while sliding, outside the tutorial, goes straight back to dragging without
		// the threshold check.
		if (Input.GetMouseButtonDown(0) && !TutorialStepMessenger.IsInTutorial)
		{
			EventSystem.current.SetSelectedGameObject(null);
            
			foreach(GameObject blocker in completeUIBlockers)
			{
				blocker.SetActive(true);
			}
			 
			dragState = DragState.StartedDragging;
			
			return;
		}
		
		Vector3 newPos = canvasCamera.transform.position;

		bool above = targetXLocation > newPos.x;

		float remainingDistance = Mathf.Abs(targetXLocation - newPos.x);

		float fractionMove = (remainingDistance *(fractionMovementPerSecond * Time.deltaTime)) + (pixelMovementPerSecond * Time.deltaTime);
		
		
		// When this frame's step would reach or pass the target, the camera snaps onto it and the
		// state returns to None.
		if (fractionMove >= remainingDistance)
		{
			newPos.x = targetXLocation;
			dragState = DragState.None;
		}
		else
		{
			newPos.x += above ? fractionMove : -fractionMove;
		}

		canvasCamera.transform.position = newPos;
		
		if (commonUICamera != null)
		{
			commonUICamera.transform.position = newPos;
		}
		
		UpdateVisibleScreens();
		
		UpdateMenuButtonPositionsAndWidths();

	}
    
    void Update ()
    {
        AdjustScreenPositionNew ();
    }


    void UpdateMenuButtonPositionsAndWidths()
    {
		float totalBarWidth = UIHelpers.GetWidth (buttonContainer);

		float baseButtonSizeWidth = totalBarWidth / ( buttons.Count + buttonAddedSizeFactor);


        float currentIndexValue = currentIndexValueClamped;
        
		float currentPosition = 0.0f;
		
        for (int i = 0; i < buttons.Count; i++)
        {
            SwipeControllerButton button = buttons[i];
            
            float centeredFactor = 0.0f;
            
            // Buttons within one index of the position grow; at index 1.25 with factor 1, button 1
            // gets 0.75 and button 2 gets 0.25, so the added widths still sum to one factor.
            if (i > currentIndexValue -1 && i < currentIndexValue + 1)
            {
                centeredFactor = (1.0f - Mathf.Abs (i - currentIndexValue)) * buttonAddedSizeFactor;
            }
            
            float buttonWidth = baseButtonSizeWidth * (1.0f + centeredFactor);
            
            button.UpdateButton (currentPosition, buttonWidth, centeredFactor);
            
            currentPosition += buttonWidth;
        }
        
		// Ratio 0 gives -bar/2 + handle/2 and ratio 1 gives bar/2 - handle/2, because the travel
		// equals bar minus handle.
		handle.anchoredPosition = new Vector2 (currentXLocationInRangeClamped * handleMoveableWidth - UIHelpers.GetWidth (scrollBar) / 2.0f + UIHelpers.GetWidth (handle)/2.0f, 0.0f);
    }
    
    void UpdateVisibleScreens()
    {
    	if (swipeComponents.Count == 0)
    	{
    		return;
    	}
    	
        float swipeIndexValue = currentIndexValueClamped;
        
    	for (int i = 0; i < swipeComponents.Count; i++)
    	{
    		SwipeControllerView viewController = swipeComponents[i];
    		
    		// The window is exclusive at both ends; with factor 0.9 at index 1.0 only view 1 is
    		// shown, while at 1.5 views 1 and 2 are shown.
    		if ((disableCount == 0) && i > swipeIndexValue - factorVisibleOnScreen && i < swipeIndexValue + factorVisibleOnScreen)
    		{
    			// The enabled flag makes each change happen once, so lifecycle calls fire only
    			// when a view crosses the window edge.
    			if (viewController.enabled)
    			{
    				continue;
    			}

    			TSViewController vc = viewController.viewController;
    			
    			vc.ViewWillAppear(false);
    			viewController.canvasGroup.alpha = 1.0f;
    			viewController.canvasGroup.interactable = true;
    			viewController.canvasGroup.blocksRaycasts = true;
    			vc.OnViewEnabled();
    			vc.ViewDidAppear(false);
    			
    			viewController.enabled = true;
    		}
    		else
    		{    
    			if (!viewController.enabled)
    			{    
    				continue;
    			}

    			TSViewController vc = viewController.viewController;
    			
    			vc.ViewWillDisappear(false);
    			viewController.canvasGroup.alpha = 0.0f;
    			viewController.canvasGroup.interactable = false;
    			viewController.canvasGroup.blocksRaycasts = false;
    			vc.OnViewDisabled();
    			vc.ViewDidDisappear(false);
    			
    			viewController.enabled = false;
    		}
    	}
    }
    
    public override void Back ()
	{
		// Ignored when the target is out of range, for example -1 from setup, or while blocked;
		// otherwise forwarded to the target view.
		if (targetSegment < 0 || targetSegment >= swipeComponents.Count)
		{
			return;
		}
		
		if(isBlocking)
		{
			return;
		}

		swipeComponents[targetSegment].viewController.Back ();
	}
	
	public override void ViewWillAppear (bool animated)
	{
		if (onTargetSegmentChange != null)
		{
			onTargetSegmentChange(targetSegment);
		}
	}
	
	/// <summary>
	/// Static, so subscribers receive target index changes from every instance.
	/// </summary>
	public static event System.Action<int> onTargetSegmentChange = null;

}

public class SwipeControllerView
{
	/// <summary>
	/// Mirrors whether the view is currently shown; UpdateVisibleScreens compares against it to
	/// avoid repeating lifecycle calls.
	/// </summary>
	public bool enabled =  false;
	public TSViewController viewController = null;
	public CanvasGroup canvasGroup = null;
}
