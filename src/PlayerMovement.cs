/*
 * Drives a rigidbody character through a state machine held in myState: Update calls the handlers
 * for the current state, and each handler may switch to the next state. FixedUpdate refreshes
 * isGrounded from a short downward ray, and the movement and falling handlers read it.
 * OnTriggerEnter stores the box collider touched while falling in ledgeCol, which Fall uses to
 * start hanging and which Hanging and Climb read bounds from. Rotations build on the shared _rot,
 * and rotDir carries a target yaw from the ledge and wall-jump handlers into the Falling3 state.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {

    public enum MovementStates
    {
        Idle, Jumping, Falling, Falling2, Falling3, Hanging, Climbing, WallJump
    }

    /// <summary>
    /// Layers the grounding ray in FixedUpdate can hit.
    /// </summary>
    public LayerMask colmask;
    private Rigidbody rb;
    private CapsuleCollider col;
    public float speed;
    public float jumpHeight;
    public float rotSpeed;
    /// <summary>
    /// Working rotation kept between frames; when no direction is held, Rotation reapplies it
    /// unchanged.
    /// </summary>
    private Quaternion _rot;
    private bool isGrounded;
    public float skinWidth;
    public BoxCollider ledgeCol;
    private Animator anim;
    /// <summary>
    /// Climb target; it keeps its last value when the facing matches neither climbing side.
    /// </summary>
    private Vector3 endPos;
    /// <summary>
    /// Yaw saved by Movement, Hanging and Climb, or set to 0 or 180 by a wall jump, and turned
    /// toward in WallJump and Falling3.
    /// </summary>
    private float rotDir;

    /// <summary>
    /// Cleared when leaving a ledge by climbing or dropping, so Falling and Falling2 do not grab
    /// again until OnTriggerEnter sees a different collider.
    /// </summary>
    private bool canGrabLedge = true;

    public MovementStates myState;

    private void Awake()
    {
        Cursor.visible = false;
    }

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody>();
        col = GetComponent<CapsuleCollider>();
        anim = GetComponent<Animator>();
        _rot = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        // Only Idle, Jumping and Falling take steering and walking input; the other states ignore
        // the movement axes.
        switch (myState)
        {
            case MovementStates.Idle:
                Rotation();
                Movement();
                break;
            case MovementStates.Jumping:
                Rotation();
                // Jump runs before Movement, so the state is already Falling when Movement checks
                // for grounding and a new jump.
                Jump();
                Movement();
                break;
            case MovementStates.Falling:
                Rotation();
                Movement();
                Fall();
                break;
            case MovementStates.Falling2:
                Fall();
                break;
            case MovementStates.Falling3:
                Fall();
                break;
            case MovementStates.Hanging:
                Hanging();
                break;
            case MovementStates.Climbing:
                Climb();
                break;
            case MovementStates.WallJump:
                WallJump();
                break;
        }

        
    }

    private void FixedUpdate()
    {
        Bounds bounds = col.bounds;
        // The ray starts 0.15 above the bottom of the capsule bounds and is 0.2 long, so it finds
        // ground up to 0.05 below the collider.
        Vector3 origin = new Vector3(bounds.center.x, bounds.min.y + 0.15f, bounds.center.z);
        if (Physics.Raycast(origin, Vector3.down, 0.2f, colmask)) {
            isGrounded = true;
        } else {
            isGrounded = false;
        }
    }

    /// <summary>
    /// Chooses a target yaw from the two axes and eases toward it by deltaTime*rotSpeed of the gap;
    /// where a target has two equal forms (-45 or 315, 45 or 405, 0 or 360, 90 or 450, -90 or 270),
    /// the current yaw picks the form nearer to it. For example, at yaw 350 with a factor of 0.1,
    /// aiming at 405 gives 355.5, which crosses 360 and wraps toward 45 instead of swinging back
    /// through 180.
    /// </summary>
    void Rotation()
    {
        if (Input.GetAxis("Horizontal") > 0)
        {
            if (Input.GetAxis("Vertical") > 0)
            {
                if (transform.eulerAngles.y < 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, -45f, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y >= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 315f, 0), Time.deltaTime * rotSpeed);
                }
            }
            else if (Input.GetAxis("Vertical") < 0)
            {
                if (transform.eulerAngles.y < 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 45, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y >= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 405, 0), Time.deltaTime * rotSpeed);
                }
            }
            else
            {
                if (transform.eulerAngles.y <= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 0, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y > 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 360, 0), Time.deltaTime * rotSpeed);
                }
            }
        }
        else if (Input.GetAxis("Horizontal") < 0)
        {
            if (Input.GetAxis("Vertical") > 0)
            {
                if (transform.eulerAngles.y < 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 225, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y >= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 225, 0), Time.deltaTime * rotSpeed);
                }
            }
            else if (Input.GetAxis("Vertical") < 0)
            {
                if (transform.eulerAngles.y < 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 135, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y >= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 135, 0), Time.deltaTime * rotSpeed);
                }
            }
            else
            {
                _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 180, 0), Time.deltaTime * rotSpeed);
            }
        }
        else if (Input.GetAxis("Vertical") < 0)
        {
            if (Input.GetAxis("Horizontal") > 0)
            {
                if (transform.eulerAngles.y <= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 45, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y > 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 405, 0), Time.deltaTime * rotSpeed);
                }
            }
            else if (Input.GetAxis("Horizontal") < 0)
            {
                _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 135, 0), Time.deltaTime * rotSpeed);
            }
            else
            {
                if (transform.eulerAngles.y < 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 90, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y >= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 450, 0), Time.deltaTime * rotSpeed);
                }
            }
        }
        else if (Input.GetAxis("Vertical") > 0)
        {
            if (Input.GetAxis("Horizontal") > 0)
            {
                if (transform.eulerAngles.y <= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, -45, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y > 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 315, 0), Time.deltaTime * rotSpeed);
                }
            }
            else if (Input.GetAxis("Horizontal") < 0)
            {
                _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 225, 0), Time.deltaTime * rotSpeed);
            }
            else
            {
                if (transform.eulerAngles.y < 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, -90, 0), Time.deltaTime * rotSpeed);
                }
                else if (transform.eulerAngles.y >= 180)
                {
                    _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 270, 0), Time.deltaTime * rotSpeed);
                }
            }
        }


        // When no axis is held, _rot still holds the previous frame's value, so the facing stays
        // put.
        transform.rotation = _rot;

        // Horizontal magnitude takes priority over vertical for the animator's Speed value.
        if (Input.GetAxis("Horizontal") != 0)
        {
            anim.SetFloat("Speed", Mathf.Abs(Input.GetAxis("Horizontal")));
        }
        else if (Input.GetAxis("Vertical") != 0)
        {
            anim.SetFloat("Speed", Mathf.Abs(Input.GetAxis("Vertical")));
        }
        else
        {
            anim.SetFloat("Speed", 0);
        }
    }

    void Movement()
    {
        rotDir = transform.eulerAngles.y;
        // Axes map straight onto world X and Z; vertical velocity is kept so gravity and jumps
        // carry on.
        rb.velocity = new Vector3(Input.GetAxis("Horizontal") * speed, rb.velocity.y, Input.GetAxis("Vertical") * speed);

        // Set before the jump check so that a jump on this call overrides it with Jumping.
        if (!isGrounded)
        {
            myState = MovementStates.Falling;
        }

        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            anim.SetBool("Jump", true);
            rb.velocity = new Vector3(rb.velocity.x, jumpHeight, rb.velocity.z);
            myState = MovementStates.Jumping;
        }
        
    }

    /// <summary>
    /// Takes up one frame: switches the animator from jump to falling, re-allows ledge grabs and
    /// hands control to Fall.
    /// </summary>
    void Jump()
    {
        anim.SetBool("Jump", false);
        anim.SetBool("Falling", true);
        canGrabLedge = true;
        myState = MovementStates.Falling;
    }

    /// <summary>
    /// The three falling states differ only in ledge handling: Falling and Falling2 grab a recorded
    /// ledge only while canGrabLedge is set, and Falling3 grabs regardless and also turns toward
    /// rotDir. A grab happens only when the character faces mostly along z: forward.z is cos(yaw),
    /// so |forward.z| ≥ 0.3 means within about 72.5 degrees of 0 or 180. Every path that does not
    /// grab turns gravity back on.
    /// </summary>
    void Fall()
    {
        if (myState == MovementStates.Falling)
        {
            if (ledgeCol != null)
            {
                if (transform.forward.z >= 0.3f || transform.forward.z <= -0.3f)
                {
                    if (canGrabLedge)
                    {
                        // Zeroing velocity and disabling gravity holds the character in place so
                        // Hanging can position it.
                        rb.velocity = Vector3.zero;
                        rb.useGravity = false;
                        myState = MovementStates.Hanging;
                    }
                    else
                    {
                        rb.useGravity = true;
                        rb.velocity = rb.velocity;
                    }
                }
                else
                {
                    rb.useGravity = true;
                    rb.velocity = rb.velocity;
                }
            }
            else
            {
                rb.useGravity = true;
                rb.velocity = rb.velocity;
            }
        }
        else if (myState == MovementStates.Falling2)
        {
            if (ledgeCol != null)
            {
                if (transform.forward.z >= 0.3f || transform.forward.z <= -0.3f)
                {
                    if (canGrabLedge)
                    {
                        rb.velocity = Vector3.zero;
                        rb.useGravity = false;
                        myState = MovementStates.Hanging;
                    }
                    else
                    {
                        rb.useGravity = true;
                        rb.velocity = rb.velocity;
                    }
                }
                else
                {
                    rb.useGravity = true;
                    rb.velocity = rb.velocity;
                }
            }
            else
            {
                rb.useGravity = true;
                rb.velocity = rb.velocity;
            }
        }
        else if (myState == MovementStates.Falling3)
        {
            if (ledgeCol != null)
            {
                if (transform.forward.z >= 0.3f || transform.forward.z <= -0.3f)
                {
                    rb.velocity = Vector3.zero;
                    rb.useGravity = false;
                    myState = MovementStates.Hanging;
                }
                else
                {
                    rb.useGravity = true;
                    rb.velocity = rb.velocity;
                }
            }
            else
            {
                rb.useGravity = true;
                rb.velocity = rb.velocity;
            }

            // Completes the turn started by WallJump, toward 0 or 180.
            _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, rotDir, 0), Time.deltaTime * 10.0f);
            transform.rotation = _rot;
        }

        anim.SetBool("Falling", true);

        // This check runs last, so landing returns to Idle and forgets the ledge even if a grab
        // was set earlier in the same call.
        if (isGrounded)
        {
            anim.SetBool("Falling", false);
            ledgeCol = null;
            myState = MovementStates.Idle;
        }

    }

    /// <summary>
    /// Requires ledgeCol to be set, since it reads its bounds. Eases the position toward the
    /// ledge's max-x side when facing +z or its min-x side when facing -z, inset by the capsule's
    /// half-width plus skinWidth. For example, a ledge top of 5, a capsule half-height of 1 and a
    /// skinWidth of 0.05 give a target y of 5 - 2 - 0.05 = 2.95.
    /// </summary>
    private void Hanging()
    {
        Bounds ledgeBounds = ledgeCol.bounds;
        Bounds plrBounds = col.bounds;

        if (transform.forward.z >= 0.3f)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(ledgeBounds.max.x - plrBounds.extents.x - skinWidth, ledgeBounds.max.y - plrBounds.extents.y * 2 - skinWidth, transform.position.z), Time.deltaTime * 10.0f);
            // Between 150 and 200 degrees the yaw is left as it is.
            if (transform.eulerAngles.y > 200f)
            {
                _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 360, 0), Time.deltaTime * 10.0f);
            }
            else if (transform.eulerAngles.y < 150)
            {
                _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 0, 0), Time.deltaTime * 10.0f);
            }
            transform.rotation = _rot;
        }
        else if (transform.forward.z <= -0.3f)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(ledgeBounds.min.x + plrBounds.extents.x + skinWidth, ledgeBounds.max.y - plrBounds.extents.y * 2 - skinWidth, transform.position.z), Time.deltaTime * 10.0f);
            _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, 180, 0), Time.deltaTime * 10.0f);
            transform.rotation = _rot;
        }

        rotDir = transform.eulerAngles.y;

        // Shuffling along the ledge moves in z at half speed against the axis sign; for example, a
        // speed of 6 and an axis of 1 give a z velocity of -3.
        float plrVelocity = -Input.GetAxis("WallCrawl") * (speed / 2);
        rb.velocity = new Vector3(rb.velocity.x, rb.velocity.y, plrVelocity);

        if (Input.GetButtonDown("Climb Up"))
        {
            canGrabLedge = false;
            myState = MovementStates.Climbing;
            Debug.Log("Climbing Up");
        }
        else if (Input.GetButtonDown("Fall Down"))
        {
            canGrabLedge = false;
            Debug.Log("Falling Down");
            myState = MovementStates.Falling2;
        }
        else if (Input.GetButtonDown("Jump"))
        {
            // A wall jump happens only when the stick pushes away from the wall; otherwise the
            // button only logs. For example, a jumpHeight of 6 gives (-6, 6) from the +z side and
            // (4, 6) from the -z side.
            if (transform.forward.z >= 0.3f && Input.GetAxis("Horizontal") < 0)
            {
                rotDir = 180f;
                rb.useGravity = true;
                rb.velocity = new Vector3(-jumpHeight, jumpHeight, rb.velocity.z);
                myState = MovementStates.WallJump;
            }
            else if (transform.forward.z <= -0.3f && Input.GetAxis("Horizontal") > 0)
            {
                rotDir = 0f;
                rb.useGravity = true;
                rb.velocity = new Vector3(jumpHeight / 1.5f, jumpHeight, rb.velocity.z);
                myState = MovementStates.WallJump;
            }
            Debug.Log("Wall Jump");
        }
    }

    /// <summary>
    /// Turns toward the rotDir set by the wall jump; once within 50 degrees it drops the ledge and
    /// continues in Falling3, which keeps turning.
    /// </summary>
    private void WallJump()
    {
        _rot.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0, rotDir, 0), Time.deltaTime * 10.0f);
        transform.rotation = _rot;
        float angle = Quaternion.Angle(transform.rotation, _rot);

        if(angle <= 50)
        {
            ledgeCol = null;
            myState = MovementStates.Falling3;
        }

    }

    /// <summary>
    /// Like Hanging, needs ledgeCol set. Moves in two stages: first up to 0.15 above the ledge top
    /// until within 0.1, then across in x to one half-width beyond the ledge edge until within 0.2.
    /// Each frame closes deltaTime*15 of the remaining gap, about 25% at 60 frames per second. It
    /// then enters Falling2 with canGrabLedge cleared, so Fall turns gravity back on instead of
    /// grabbing again.
    /// </summary>
    private void Climb()
    {
        Bounds ledgeBounds = ledgeCol.bounds;
        Bounds plrBounds = col.bounds;

        rotDir = transform.eulerAngles.y;
       
        if (transform.forward.z >= 0.3f)
        {
            endPos = new Vector3(ledgeBounds.max.x + plrBounds.extents.x, ledgeBounds.max.y + 0.15f, transform.position.z);
        }
        else if (transform.forward.z <= -0.3f)
        {
            endPos = new Vector3(ledgeBounds.min.x - plrBounds.extents.x, ledgeBounds.max.y + 0.15f, transform.position.z);
        }

        float climbY = Vector3.Distance(transform.position, new Vector3(transform.position.x, endPos.y, transform.position.z));
        float climbX = Vector3.Distance(transform.position, new Vector3(endPos.x, transform.position.y, transform.position.z));

        if (climbY >= 0.1f)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, endPos.y, transform.position.z), Time.deltaTime * 15f);
        }
        else if (climbX > 0.2f)
        {

            transform.position = Vector3.Lerp(transform.position, new Vector3(endPos.x, transform.position.y, transform.position.z), Time.deltaTime * 15f);
        }
        else
        { 
            myState = MovementStates.Falling2;
        }
    }

    private void OnTriggerEnter(Collider hit)
    {
        // Ledges are recorded only while falling, so walking into a trigger has no effect.
        if (myState == MovementStates.Falling || myState == MovementStates.Falling3 || myState == MovementStates.Falling2)
        {
            // Touching the same collider again does not re-enable grabbing; only a different
            // collider resets canGrabLedge.
            if (ledgeCol != hit.GetComponent<BoxCollider>())
            {
                ledgeCol = hit.GetComponent<BoxCollider>();
                Debug.Log("Working");
                canGrabLedge = true;
            }
        }
    }
}
