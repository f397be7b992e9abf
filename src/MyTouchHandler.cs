/*
 * Reads either the first touch or the left mouse button each frame, depending on androidBuild. A
 * press is turned into two things: a raycast that selects a BuildPlace or clears the tower UI, and
 * a drag that pans the object this script sits on. A drag shorter than 25 pixels from the press
 * point leaves swipeDirection at None. A longer drag sets Any and moveCamera, and Update then
 * moves the object against the pointer. On release the swipe is sorted into a direction. The pause
 * panel, tower buttons and GUI are found by tag in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyTouchHandler : MonoBehaviour
{
   public enum Swipe
    {
        None,
        Up,
        Down,
        Left,
        Right,
        Any,
    };
    

    /// <summary>
    /// firstPressPos and secondPressPos serve touch, and firstClickPos and secondClickPos serve the
    /// mouse. currentSwipe is shared by both and holds the raw drag vector until release normalizes
    /// it.
    /// </summary>
    private Vector2 firstPressPos,secondPressPos, currentSwipe;
    private Vector2 firstClickPos, secondClickPos;
    private float minSwipeLength;
    public Swipe swipeDirection;
    public float CameraMoveSpeed;
    private bool moveCamera;
    /// <summary>
    /// These three track the mouse between frames for panning, and all three are zeroed whenever
    /// moveCamera is false.
    /// </summary>
    public Vector3 currentPositon { get; private set; }
    public Vector3 lastPositon { get; private set; }
    public Vector2 deltaPositon { get; private set; }

    /// <summary>
    /// A BuildPlace hit sets this during one raycast pass, and the same getTouchTargets call clears
    /// it again at the end.
    /// </summary>
    private bool touchedBuilding;
    [HideInInspector]
    public BuildPlace bp;
    public EventSystem e;

    TowerGUI towerGUI;
    PausePanelTransition pausePanelAnim;
    TowerButtonsTransition buttonAnims;

    public bool androidBuild;
    
	void Start ()
    {
        GameObject Transitions = GameObject.FindGameObjectWithTag("Transitions");
        pausePanelAnim = Transitions.GetComponent<PausePanelTransition>();
        buttonAnims = Transitions.GetComponent<TowerButtonsTransition>();

        towerGUI = GameObject.FindGameObjectWithTag("GUIScript").GetComponent<TowerGUI>();
        Init();
	}


    void Update()
    {
        if (androidBuild)
        {
            DetectSwipe();
        }
        else
        {
            mouseSwipe();
        }
        // After release, swipeDirection keeps its last value, so this call keeps running. While
        // moveCamera is false, MoveCameraWithTouch only resets the mouse deltas.
        if(swipeDirection!= Swipe.None)
        { 
            MoveCameraWithTouch();
        }
       
    }
    

    void Init()
    {
        touchedBuilding = false;
        moveCamera = false;
        // Lets touches also drive Unity's mouse input.
        Input.simulateMouseWithTouches = true;
        // Drags shorter than 25 pixels of screen distance count as taps, not swipes.
        minSwipeLength = 25f;
    }

    public void DetectSwipe()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                // A touch that begins over UI neither raycasts nor updates firstPressPos, so a
                // later drag is measured from the previous press.
                if(EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Debug.LogError("Touched the UI");                
                }
                else
                {
                    Debug.LogError("Called TouchPhase Began");
                    firstPressPos = new Vector2(touch.position.x, touch.position.y);

                    getTouchTargets(firstPressPos);
                }
            }

            if (touch.phase == TouchPhase.Moved)
            {
                secondPressPos = new Vector2(touch.position.x, touch.position.y);
                // The swipe is measured from where the touch began, not from the last frame. A
                // finger 30 px right of its start gives (30, 0), magnitude 30, so Any.
                currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                if (currentSwipe.magnitude < minSwipeLength)
                {
                    moveCamera = false;
                    swipeDirection = Swipe.None;
                }
                else
                {
                    moveCamera = true;
                    swipeDirection = Swipe.Any;
                }
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                moveCamera = false;

                // After normalizing, the swipe is vertical if x lies strictly between -0.5 and
                // 0.5, and horizontal if y does. A drag of (3, 4) becomes (0.6, 0.8) and passes
                // neither test, so swipeDirection keeps its previous value. A swipe with no
                // movement stays zero and also matches nothing.
                currentSwipe.Normalize();

                if(currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = Swipe.Up;
                }
                else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    swipeDirection = Swipe.Down;
                }
                else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = Swipe.Left;
                }
                else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    swipeDirection = Swipe.Right;
                }
            }
        }
    }

    public void mouseSwipe()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // Unlike the touch path, the press itself is not checked against UI here.
            // getTouchTargets makes that check.
            firstClickPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            getTouchTargets(firstClickPos);
            Debug.Log("Pressed Button");
        }

        // GetMouseButton is also true on the press frame, so the first drag vector is zero and
        // swipeDirection starts at None.
        if(Input.GetMouseButton(0))
        {
            secondClickPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            currentSwipe = new Vector2(secondClickPos.x - firstClickPos.x, secondClickPos.y - firstClickPos.y);

            if (currentSwipe.magnitude < minSwipeLength)
            {
                moveCamera = false;
                swipeDirection = Swipe.None;
            }
            else
            {
                moveCamera = true;
                swipeDirection = Swipe.Any;
            }
        }

        if(Input.GetMouseButtonUp(0))
        {
            moveCamera = false;
            currentSwipe.Normalize();

            if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                swipeDirection = Swipe.Up;
            }
            else if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
            {
                swipeDirection = Swipe.Down;
            }
            else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                swipeDirection = Swipe.Left;
            }
            else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
            {
                swipeDirection = Swipe.Right;
            }
        }
    }

    public void getTouchTargets(Vector2 touchpos)
    {
        // The parameterless overload checks the default mouse pointer. A hit on UI returns before
        // the tower UI is cleared or touchedBuilding is reset.
        if(EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        Ray ray;
        RaycastHit[] hits;

        ray = Camera.main.ScreenPointToRay(touchpos);
        // RaycastAll returns every hit along the ray in no set order. If several BuildPlaces are
        // hit, each is selected in turn and the last one handled stays in bp.
        hits = Physics.RaycastAll(ray);

        foreach (RaycastHit hit in hits)
        {
            // While paused, the tap is used up: the pause panel is toggled and nothing is
            // selected. This only happens when the ray hits at least one collider.
            if( CheckPaused())
            {
                return;
            }

            if (hit.transform.tag == "BuildPlace")
            {
                touchedBuilding = true;

                BuildPlace previousBP = bp;
                bp = hit.transform.GetComponent<BuildPlace>();

                //If the selected tile is new then set the previously used tile's range display as off.
                if (previousBP != null)
                {
                    // Comparing IDs decides whether the old slot's marker is switched off.
                    // OnSelect below also hides every active Range marker.
                    if (previousBP.ID != bp.ID)
                    {
                        previousBP.toggleRangeDisplay(false);
                    }
                }

                bp.OnSelect();               
            }
        }
        

        // A tap that hits no BuildPlace empties the cost UI, moves out the tower buttons and hides
        // the last selected slot's range.
        if (!touchedBuilding)
        {
            towerGUI.EmptyCostUI();
            buttonAnims.TransitionOutAll();

            if (bp != null)
            {
                bp.toggleRangeDisplay(false);
            }
        }

        touchedBuilding = false;
    }

    public void MoveCameraWithTouch()
    {
        if (moveCamera)
        {
            float CAMERA_MOVE_SPEED = CameraMoveSpeed * Time.deltaTime;

            // On touch builds this reads the current touch a second time in the frame. On mouse
            // builds touchCount is 0, so it has no effect.
            DetectSwipe();

            // On Android this needs an active touch. The deltas are negated so the view moves against
            // the finger.
            Vector2 delta = androidBuild ? Input.GetTouch(0).deltaPosition : MouseDeltaPosition();

            // Translate defaults to local space, so the pan follows this object's own x and z
            // axes. A 10 px rightward mouse move, with CameraMoveSpeed 2 and a 0.016 s frame,
            // moves -0.32 units on x.
            transform.Translate(-delta.x * CAMERA_MOVE_SPEED, 0, -delta.y * CAMERA_MOVE_SPEED);
        }
        else
        {
            ResetDeltaPosition();
        }
    }

    public bool CheckPaused()
    {
        // When paused, this toggles the pause panel and reports true so the caller drops the tap.
        if(pausePanelAnim.isPaused)
        {
            pausePanelAnim.TogglePausePanel();
            return true;
        }

        return false;
    }

    public Vector2 MouseDeltaPosition()
    {
        currentPositon = Input.mousePosition;
        // A zero lastPositon means there has been no sample since the last reset. The first frame
        // of a drag therefore keeps deltaPositon at zero instead of jumping by the whole mouse
        // position.
        if (lastPositon != Vector3.zero)
        {
            deltaPositon = currentPositon - lastPositon;
        }
        lastPositon = currentPositon;
        return deltaPositon;
    }

    public void ResetDeltaPosition()
    {
        currentPositon = Vector3.zero;
        deltaPositon = Vector3.zero;
        lastPositon = Vector3.zero;
    }
}
