/*
 * Runs one round of a basketball shooting game. Awake finds the NGUI widgets by name and sets the
 * score target from the level. Start pools the balls, places the player and starts the clock and
 * countdown coroutines. Update moves the player and turns a drag into a call to Shoot, which
 * launches the current pooled ball; MakeBall readies the next one a second later.
 * GameManager.gameState gates input and the clock, and StartGame, PauseOnClick, WaitAndStartGame
 * and GameOver switch it. The public ShowBasket adds points and ends the round at the target;
 * running out of time also ends it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Player : MonoBehaviour
{
    /* -----------------------------------------------------------------------------
     *  LOCAL VARIABLES
     * --------------------------------------------------------------------------- */
    private Transform thisTransform;
    private GameObject thisGameObject;
    private SoundController soundController;
    /// <summary>
    /// The transform that input actually moves and that the limits, scoring and aiming read; the
    /// visible player only eases toward it in PlayerMovement.
    /// </summary>
    private Transform playerShadow;
    private bool canControl = true;

    /// <summary>
    /// Start writes this into Physics.gravity, so it affects every rigidbody in the scene, and
    /// Shoot reads it back to work out the launch velocity.
    /// </summary>
    public Vector3 gravity;
    public Transform playerParent;
    public Transform launchPosition;
    public Camera mainCamera;
    public Camera topCamera;
    /// <summary>
    /// How far the main camera sits beyond the player, on the line from the hoop through the
    /// player.
    /// </summary>
    public float cameraDifference;
    private Transform cameraTarget;
    /// <summary>
    /// True on Android and iPhone, where the on-screen arrow pad and touch swipes replace the
    /// keyboard axes and mouse drag.
    /// </summary>
    private bool isMobilePlatform;
    /// <summary>
    /// Index 0 is the lowest allowed x of the player shadow and index 1 the highest; PlayerMovement
    /// zeroes horizontal input that would push further out.
    /// </summary>
    public float[] xLimits;
    /// <summary>
    /// Reversed order: index 0 is the highest allowed z and index 1 the lowest.
    /// </summary>
    public float[] zLimits;

    /// <summary>
    /// Pooled balls, reused round-robin through ballCounter; Start indexes element 0, so the list
    /// must hold at least one ball.
    /// </summary>
    public List<Transform> balls = new List<Transform>();
    private int ballCounter;
    public Transform ballTargetContainer;
    /// <summary>
    /// Shoot moves this to the aim point, and its world position becomes the landing point for the
    /// launch velocity; MakeBall puts its x and z back over ballTargetContainer.
    /// </summary>
    public Transform ballTarget;
    /// <summary>
    /// World height of ballTarget, captured in Awake before any shot moves it; Shoot restores it on
    /// each shot before offsetting by power.
    /// </summary>
    private float ballTargetDefaultY;
    private Vector3 ballTargetLocalPosition;
    /// <summary>
    /// Cleared by Shoot and set again by MakeBall one second later, so a second shot can't start
    /// while no ball is held.
    /// </summary>
    private bool isBallReady = true;

    /// <summary>
    /// Movement input, roughly -1 to 1; on mobile it ramps with sensitivity, on desktop it comes
    /// straight from the input axes.
    /// </summary>
    private float moveVertical;
    private float moveHorizontal;
    private bool isPositionChaining;
    /// <summary>
    /// Rate per second at which the mobile move values ramp toward ±1 or decay to 0; with 4, full
    /// speed is reached in about 0.25 s.
    /// </summary>
    public float sensitivity;
    public float playerSpeed;

    /// <summary>
    /// Rebuilt every FixedUpdate: true while any touch is on the arrow pad or the top band of the
    /// screen. While set, swipes don't shoot and the clock doesn't count down.
    /// </summary>
    private bool isController;
    private bool isLeft;
    private bool isRight;
    private bool isUp;
    private bool isDown;
    public Texture2D imgLeft;
    public Texture2D imgRight;
    public Texture2D imgUp;
    public Texture2D imgDown;
    /// <summary>
    /// Size in pixels of one cell of the control grid, set by ScreenChanged from the screen size
    /// and the unit counts below.
    /// </summary>
    private float horizontalSize;
    private float verticalSize;
    /// <summary>
    /// Number of grid cells across and down the screen in each orientation; the arrow pad takes the
    /// lower-left 3 by 3 cells.
    /// </summary>
    public float portraitHorizontalUnit;
    public float portraitVerticalUnit;
    public float landscapeHorizontalUnit;
    public float landscapeVerticalUnit;
    private GUIStyle btnStyle;

    private Vector3 startPosition;
    private Vector3 endPosition;
    private float startTime;
    private float endTime;
    private float minSwipeDistanceY;
    private float minSwipeDistanceX;
    /// <summary>
    /// Screen size at the last ScreenChanged; Update compares its width with Screen.width to notice
    /// a resize.
    /// </summary>
    private Vector2 ScreenSize;
    /// <summary>
    /// Where the current swipe or drag began; power and direction are measured from here.
    /// swipePosTmp holds the previous touch sample.
    /// </summary>
    private Vector2 swipePos;
    private Vector2 swipePosTmp;
    private float swipeTime;
    /// <summary>
    /// Shot power from the vertical part of the swipe; directionSize is the sideways aim from the
    /// horizontal part. Both are zeroed after each release.
    /// </summary>
    private float speedSize;
    private float directionSize;
    private float shootTimer;
    /// <summary>
    /// Recomputed in every PlayerMovement call from how far the player stands from the hoop along
    /// z; Shoot uses it to lengthen the flight time.
    /// </summary>
    public float ballDistance;
    public float speedRate;

    private UILabel lblGameTime;
    private UILabel lblRemainder;
    /// <summary>
    /// Points per basket: 3 beyond 13 units from the world origin, else 2. oldScoreRate lets the
    /// multiplier label change only on a switch.
    /// </summary>
    private int scoreRate = 2;
    private int oldScoreRate = 2;
    private int ballShootCount;
    private int basketCount;
    private int score;
    /// <summary>
    /// Points needed to finish the level: twice GameManager.gameLevelTarget.
    /// </summary>
    private int scoreTarget;
    private int remainder;
    private float timeLeft;
    /// <summary>
    /// Set when the clock runs out; the next UpdateTimer call ends the game, and the clock-label
    /// coroutine stops looping.
    /// </summary>
    private bool timeStop;
    private bool isGameOver;
    private bool isCompleted;
    /// <summary>
    /// Clock values for display, written by UpdateTimer and read by UpdateTimerCoroutine.
    /// </summary>
    private float minutes;
    private float seconds;
    private Vector2 beginMousePos;
    private Vector2 endMousePos;

    // INTERFACE
    private UITexture blackBackground;
    private UISprite lightBlackBackground;
    private UITexture scoreboard;
    private UILabel lblStart;
    private UILabel lblLevel;
    private UIWidget btnPause;
    private UIWidget pauseContainer;
    private UIWidget btnNextLevel;
    private UISlider PowerSlider;
    private UILabel lblScoreRate;
    // Pause
    private bool pauseStatus;
    /// <summary>
    /// 120 is the shown offset and -1500 the hidden one.
    /// </summary>
    private float pauseMaxPos = 120;
    private float pauseMinPos = -1500;
    private float pausePos;
    // Game Over
    private UIWidget gameOverContainer;
    /// <summary>
    /// Same slide scheme as the pause panel, for the game-over panel.
    /// </summary>
    private bool gameOverStatus;
    private float gameOverMaxPos = 120;
    private float gameOverMinPos = -1500;
    private float gameOverPos;
    private UILabel lblScoreTitle;
    private UILabel lblScore;
    private UILabel lblGameOverScore;

    private GameObject skyBox;
    
    /* -----------------------------------------------------------------------------
     *  DEFAULT METHODS
     * --------------------------------------------------------------------------- */
    void Awake()
    {
        // In the start state Update only moves the player and camera; shooting and the clock wait
        // until StartGame switches to play.
        GameManager.gameState = Enums.GameState.start;

        thisTransform = transform;
        thisGameObject = gameObject;

        // Taken here because Shoot and MakeBall later move ballTarget.
        ballTargetDefaultY = ballTarget.position.y;
        ballTargetLocalPosition = ballTarget.localPosition;

        soundController = GetComponent<SoundController>();

        // GameObject.Find returns null when no object has that name, and reading .transform then
        // throws, so these scene objects must exist.
        playerShadow = GameObject.Find("PlayerShadow").transform;
        cameraTarget = GameObject.Find("Hoop").transform;
        // An event mask of 0 means no layer can trigger mouse events through these cameras.
        mainCamera.eventMask = 0;
        topCamera.eventMask = 0;

        // ------------------------------------------

        lblScore = (UILabel)GameObject.Find("lblScore").GetComponent(typeof(UILabel));
        lblScore.text = "0000";
        lblGameOverScore = (UILabel)GameObject.Find("lblGameOverScore").GetComponent(typeof(UILabel));
        lblGameTime = (UILabel)GameObject.Find("lblGameTime").GetComponent(typeof(UILabel));
        lblRemainder = (UILabel)GameObject.Find("lblRemainder").GetComponent(typeof(UILabel));

        lblStart = (UILabel)GameObject.Find("lblStart").GetComponent(typeof(UILabel));
        lblStart.text = string.Empty;
        lblLevel = (UILabel)GameObject.Find("lblLevel").GetComponent(typeof(UILabel));
        lblLevel.text = "Level " + GameManager.gameLevel;
        GameManager.gameLevelTarget = GameManager.gameLevel + 4;

        // ------------------------------------------

        blackBackground = (UITexture)GameObject.Find("blackBackground").GetComponent(typeof(UITexture));
        NGUITools.SetActive(blackBackground.gameObject, false);

        lightBlackBackground = (UISprite)GameObject.Find("lightBlackBackground").GetComponent(typeof(UISprite));
        NGUITools.SetActive(lightBlackBackground.gameObject, false);

        scoreboard = (UITexture)GameObject.Find("Scoreboard").GetComponent(typeof(UITexture));

        btnPause = (UIWidget)GameObject.Find("btnPause").GetComponent(typeof(UIWidget));
        btnNextLevel = (UIWidget)GameObject.Find("btnNextLevel").GetComponent(typeof(UIWidget));

        NGUITools.SetActive(btnPause.gameObject, false);

        lblScoreTitle = (UILabel)GameObject.Find("lblScoreTitle").GetComponent(typeof(UILabel));
        lblScoreRate = (UILabel)GameObject.Find("lblScoreRate").GetComponent(typeof(UILabel));

        PowerSlider = (UISlider)GameObject.Find("PowerSlider").GetComponent(typeof(UISlider));
        PowerSlider.value = 0;

        // ------------------------------------------

        ballShootCount = 0;
        basketCount = 0;
        scoreRate = 2;
        oldScoreRate = 2;
        score = 0;
        // Level 1 gives 5 * 2 = 10 points: five 2-point baskets, or four 3-point ones.
        scoreTarget = GameManager.gameLevelTarget * 2;
        lblRemainder.text = scoreTarget.ToString("0000");
        // The round length comes from GameManager and counts down in UpdateTimer.
        timeLeft = GameManager.timeLeft;
        timeStop = false;
        isGameOver = false;
        isCompleted = false;

        pauseStatus = false;
        isPositionChaining = false;
        pauseContainer = (UIWidget)GameObject.Find("PauseContainer").GetComponent(typeof(UIWidget));

        gameOverStatus = false;
        gameOverContainer = (UIWidget)GameObject.Find("GameOverContainer").GetComponent(typeof(UIWidget));

        // ------------------------------------------

        skyBox = GameObject.Find("Skybox");
        
        // The street mode loads the Street level, the only one that keeps the skybox.
        if (GameManager.gameMode != Enums.GameMode.street)
        {
            // Remove skybox
            Destroy(skyBox.gameObject);
        }
    }

    void Start()
    {
        // Set before any shot, because Shoot's velocity formula reads Physics.gravity.
        Physics.gravity = gravity;
        // Only these two platforms get touch controls and the ad calls.
        isMobilePlatform = (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
        if (isMobilePlatform)
        {
            // Hide banner
            AdMobManager.instance.BannerHide();
        }

        ballCounter = 0;
        // Every pooled ball is frozen so it stays where it is until Shoot releases it.
        for (int i = 0; i <= balls.Count - 1; i++)
        {
            balls[i].rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        }
        // Ball 0 is held at the launch point and parented to the player, so it moves with them
        // until shot.
        balls[ballCounter].position = launchPosition.position;
        balls[ballCounter].rotation = launchPosition.rotation;
        balls[ballCounter].parent = playerParent;

        // Grid cell sizes must exist before the first OnGUI draw and touch test.
        ScreenChanged();

        // Both panels start at their hidden offsets, which FixedUpdate later animates from.
        pauseContainer.topAnchor.Set(pauseContainer.transform, 0.5f, pauseMinPos);
        pausePos = pauseMinPos;

        gameOverContainer.topAnchor.Set(gameOverContainer.transform, 0.5f, gameOverMinPos);
        gameOverPos = gameOverMinPos;

        // check player position
        if (GameManager.playerPosition != Vector3.zero)
        {
            // A non-zero value is the position GameOver stored in the last round; zero leaves the
            // shadow where the scene placed it.
            playerShadow.position = GameManager.playerPosition;
        }
        // One movement pass eases player and camera toward the shadow before the first frame;
        // Update keeps calling it during the countdown.
        PlayerMovement();

        // The clock label shows 00:00 through the countdown, because minutes and seconds only
        // change once play begins.
        StartCoroutine(UpdateTimerCoroutine());
        StartCoroutine(StartGame());
    }

    void Update()
    {
        // Block all actions on scoreboard
        if (GameManager.gameState != Enums.GameState.play)
        {
            // Paused and game-over states skip everything; the start state still moves the camera
            // so it settles during the countdown.
            if (GameManager.gameState == Enums.GameState.start)
            {
                PlayerMovement();
            }
            return;
        }

        // Platform control
        if (isMobilePlatform)
        {
            // With both arrows or neither held, the value decays toward 0, and Max and Min stop it
            // from crossing zero.
            if ((isLeft && isRight) || (!isLeft && !isRight))
            {
                if (moveHorizontal > 0)
                {
                    moveHorizontal = Mathf.Max(0, moveHorizontal - Time.deltaTime * sensitivity);
                }
                else if (moveHorizontal < 0)
                {
                    moveHorizontal = Mathf.Min(0, moveHorizontal + Time.deltaTime * sensitivity);
                }
            }
            else
            {
                // The bound is checked before the step, so the value can pass ±1 by one step; for
                // example -0.95 minus 0.1 gives -1.05.
                if (isLeft && moveHorizontal > -1)
                {
                    moveHorizontal -= Time.deltaTime * sensitivity;
                }
                if (isRight && moveHorizontal < 1)
                {
                    moveHorizontal += Time.deltaTime * sensitivity;
                }
            }

            if ((isUp && isDown) || (!isUp && !isDown))
            {
                if (moveVertical > 0)
                {
                    moveVertical = Mathf.Max(0, moveVertical - Time.deltaTime * sensitivity);
                }
                else if (moveVertical < 0)
                {
                    moveVertical = Mathf.Min(0, moveVertical + Time.deltaTime * sensitivity);
                }
            }
            else
            {
                if (isDown && moveVertical > -1)
                {
                    moveVertical -= Time.deltaTime * sensitivity;
                }
                if (isUp && moveVertical < 1)
                {
                    moveVertical += Time.deltaTime * sensitivity;
                }
            }
            PlayerMovement();

            // A touch on the controls blocks shooting for every touch in that frame.
            if (!isController)
            {
                if (Input.touchCount > 0)
                {
                    // Only the first touch is read for swiping.
                    Touch touch = Input.touches[0];
                    bool tBegan = (Input.touchCount > 0 && touch.phase == TouchPhase.Began);
                    bool tMoved = (Input.touchCount > 0 && touch.phase == TouchPhase.Moved);
                    bool tEnded = (Input.touchCount > 0 && touch.phase == TouchPhase.Ended);
                    Vector2 pos = (Input.touchCount > 0) ? touch.position : Vector2.zero;

                    // A swipe starts only while a ball is held; otherwise the touch is ignored
                    // until release.
                    if (tBegan)
                    {
                        if (isBallReady)
                        {
                            thisGameObject.animation.PlayQueued("Aim");
                            swipePos = pos;
                            swipePosTmp = pos;
                            swipeTime = Time.time;
                            speedSize = 0;
                            directionSize = 0;
                        }
                    }

                    if (tMoved)
                    {
                        if (isBallReady)
                        {
                            // The vertical swipe becomes a fraction of screen height times 1.5.
                            // Half a screen upward gives 0.75; with speedRate 1 and
                            // difficultySpeed 1, speedSize = (sin 1.5 + 0.75) / 5, about 0.35. A
                            // downward swipe gives a negative value.
                            float tSwipeY = (pos.y / ScreenSize.y - swipePos.y / ScreenSize.y) * 1.5f;
                            speedSize = (Mathf.Sin(tSwipeY * speedRate * 2) + tSwipeY * GameManager.difficultySpeed * speedRate * speedRate) / (GameManager.difficultySpeed * 5f);

                            float tSwipeX = (pos.x / ScreenSize.x - swipePos.x / ScreenSize.x) * 1.5f;
                            // In LandscapeLeft the horizontal fraction is scaled by the aspect
                            // ratio, so sideways distance is measured against height; at 1920x1080
                            // that factor is about 1.78.
                            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
                            {
                                tSwipeX *= ScreenSize.x / ScreenSize.y;
                            }
                            directionSize = (Mathf.Sin(tSwipeX * speedRate * 2) + tSwipeX * GameManager.difficultyDirection * speedRate * speedRate) / (GameManager.difficultyDirection * 5f);

                            if (Vector2.Distance(swipePosTmp, pos) > 3f)
                            {
                                swipeTime = Time.time;
                            }
                        }
                        // Updated even when no ball is held, so the next sample compares with the
                        // latest position.
                        swipePosTmp = pos;
                    }

                    // Release shoots with the values from the last move; a tap with no movement
                    // shoots with power and direction 0.
                    if (tEnded)
                    {
                        if (isBallReady)
                        {
                            Shoot(speedSize, directionSize);
                        }
                        speedSize = 0;
                        directionSize = 0;
                    }
                }
            }

        }
        else
        {
            // Keyboard controls
            moveVertical = Input.GetAxis("Vertical");
            // On desktop the axes replace the ramped mobile values each frame.
            moveHorizontal = Input.GetAxis("Horizontal");
            PlayerMovement();

            // Mouse down starts the drag whether or not a ball is held; only the release checks
            // isBallReady.
            if (Input.GetMouseButtonDown(0))
            {
                thisGameObject.animation.PlayQueued("Aim");
                beginMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                swipePos = beginMousePos;
                swipePosTmp = beginMousePos;
                swipeTime = Time.time;
                speedSize = 0;
                directionSize = 0;
            }
            if (Input.GetMouseButtonUp(0))
            {
                endMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // Ball ready
                if (isBallReady)
                {
                    // The whole drag is measured in one step on release, using the same formula as
                    // the touch path.
                    float tSwipeY = (endMousePos.y / ScreenSize.y - swipePos.y / ScreenSize.y) * 1.5f;
                    speedSize = (Mathf.Sin(tSwipeY * speedRate * 2) + tSwipeY * GameManager.difficultySpeed * speedRate * speedRate) / (GameManager.difficultySpeed * 5f);

                    float tSwipeX = (endMousePos.x / ScreenSize.x - swipePos.x / ScreenSize.x) * 1.5f;
                    if (Screen.orientation == ScreenOrientation.LandscapeLeft)
                    {
                        tSwipeX *= ScreenSize.x / ScreenSize.y;
                    }
                    directionSize = (Mathf.Sin(tSwipeX * speedRate * 2) + tSwipeX * GameManager.difficultyDirection * speedRate * speedRate) / (GameManager.difficultyDirection * 5f);

                    if (Vector2.Distance(swipePosTmp, endMousePos) > 3f)
                    {
                        swipeTime = Time.time;
                    }

                }
                swipePosTmp = endMousePos;
                if (isBallReady)
                {
                    Shoot(speedSize, directionSize);
                }
                speedSize = 0;
                directionSize = 0;
            }
        }

        // The clock runs after input, and only while no control touch is active.
        UpdateTimer();

        // Auto resize
        if (Screen.width != ScreenSize.x)
        {
            // Only a change of width triggers a recompute.
            ScreenChanged();
        }
    }

    void FixedUpdate()
    {
        // BUTTON CONTROL
        if (isMobilePlatform)
        {
            // All button flags are cleared every physics step and rebuilt from the current
            // touches, so a button counts only while it is touched.
            isController = false;
            isLeft = false;
            isRight = false;
            isUp = false;
            isDown = false;
            if (Input.touchCount > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    // Touch y starts at the bottom. The pad is the 3 by 3 cells in the lower left:
                    // row 1 is down across all three columns, row 2 left of 1.5 cells is left and
                    // right of it is right, row 3 is up. With 100-pixel cells, (50,150) is left,
                    // (200,150) is right and (120,250) is up.
                    if (touch.position.x < horizontalSize * 3)
                    {
                        if (touch.position.y < verticalSize * 3)
                        {
                            isController = true;
                            if (touch.position.x < horizontalSize * 3)
                            {
                                if (touch.position.y < verticalSize)
                                {
                                    isDown = true;
                                }
                            }
                            if (touch.position.x < horizontalSize * 1.5f)
                            {
                                if (touch.position.y > verticalSize)
                                {
                                    if (touch.position.y < verticalSize * 2)
                                    {
                                        isLeft = true;
                                    }
                                }

                            }
                            if (touch.position.x > horizontalSize * 1.5f)
                            {
                                if (touch.position.x < horizontalSize * 3)
                                {
                                    if (touch.position.y > verticalSize)
                                    {
                                        if (touch.position.y < verticalSize * 2)
                                        {
                                            isRight = true;
                                        }
                                    }
                                }
                            }
                            if (touch.position.x < horizontalSize * 3)
                            {
                                if (touch.position.y > verticalSize * 2)
                                {
                                    if (touch.position.y < verticalSize * 3)
                                    {
                                        isUp = true;
                                    }
                                }
                            }
                        }
                    }
                    // Touches above row 7 in landscape or row 9 in portrait also count as control
                    // touches, so they don't shoot and don't let the clock run.
                    if (ScreenSize.x > ScreenSize.y)
                    {
                        if (touch.position.y > verticalSize * 7)
                        {
                            isController = true;
                        }
                    }
                    else if (ScreenSize.x < ScreenSize.y)
                    {
                        if (touch.position.y > verticalSize * 9)
                        {
                            isController = true;
                        }
                    }
                }
            }
        }

        // UI ANIMATION
        if (!pauseStatus)
        {
            // Panels slide at 10000 units per second of scaled time. Only the top end is clamped,
            // so the hidden side can pass pauseMinPos by one step.
            if (pausePos > pauseMinPos)
            {
                pausePos -= Time.deltaTime * 10000;
            }
        }
        else
        {
            if (pausePos < pauseMaxPos)
            {
                pausePos += Time.deltaTime * 10000;
            }
        }
        pausePos = (pausePos > pauseMaxPos) ? pauseMaxPos : pausePos;
        // Set is called only when the offset differs from the current anchor.
        if (pausePos != pauseContainer.topAnchor.absolute)
        {
            pauseContainer.topAnchor.Set(pauseContainer.transform, 0.5f, pausePos);
        }
        if (pauseStatus && GameManager.gameState == Enums.GameState.paused)
        {
            // Time freezes only once the panel is fully in. FixedUpdate stops running while
            // timeScale is 0, so the panel can only slide out after WaitAndStartGame restores it
            // to 1.
            if (pausePos >= pauseMaxPos)
            {
                Time.timeScale = 0;
            }
        }

        if (!gameOverStatus)
        {
            if (gameOverPos > gameOverMinPos)
            {
                gameOverPos -= Time.deltaTime * 10000;
            }
        }
        else
        {
            if (gameOverPos < gameOverMaxPos)
            {
                gameOverPos += Time.deltaTime * 10000;
            }
        }
        gameOverPos = (gameOverPos > gameOverMaxPos) ? gameOverMaxPos : gameOverPos;
        if (gameOverPos != gameOverContainer.topAnchor.absolute)
        {
            gameOverContainer.topAnchor.Set(gameOverContainer.transform, 0.5f, gameOverPos);
        }
    }

    /* -----------------------------------------------------------------------------
     *  METHODS
     * --------------------------------------------------------------------------- */
    private void PlayerMovement()
    {
        // Only motion further out of range is blocked; moving back inward still works.
        if (playerShadow.position.x <= xLimits[0] && moveHorizontal < 0 ||
            playerShadow.position.x >= xLimits[1] && moveHorizontal > 0)
        {
            moveHorizontal = 0;
        }
        if (playerShadow.position.z >= zLimits[0] && moveVertical > 0 ||
            playerShadow.position.z <= zLimits[1] && moveVertical < 0)
        {
            moveVertical = 0;
        }

        Vector3 mMovement;
        // Translate uses the shadow's own local axes by default.
        mMovement.x = moveHorizontal * playerSpeed * Time.deltaTime;
        mMovement.y = 0;
        mMovement.z = moveVertical * playerSpeed * Time.deltaTime;
        playerShadow.Translate(mMovement);


        // The player covers 20 * deltaTime of the gap each frame; at 60 fps that is about a third
        // of it.
        thisTransform.position = Vector3.Lerp(thisTransform.position, playerShadow.position, 20 * Time.deltaTime);
        Vector3 fromHoop = playerShadow.position - cameraTarget.position;
        // The camera goes cameraDifference beyond the player, away from the hoop, at its own
        // height. With the hoop at the origin, the player at (0,0,-8) and a difference of 3, the
        // target is (0,y,-11).
        mMovement = playerShadow.position + fromHoop.normalized * cameraDifference;
        mMovement.y = mainCamera.transform.position.y;
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, mMovement, 20 * Time.deltaTime);
        mainCamera.transform.LookAt(cameraTarget);

        // rotation
        Quaternion rot = thisTransform.rotation;

        // Copies the raw y component of the camera's rotation quaternion into the player's
        // quaternion.
        rot.y = mainCamera.transform.rotation.y;

        thisTransform.rotation = rot;


        fromHoop = playerShadow.position - cameraTarget.position;
        // ballDistance 4-7
        ballDistance = Mathf.Clamp((fromHoop.z * -1) - 3f, 4f, 7f);

        // Distance is measured from the world origin, not from the hoop.
        scoreRate = Vector3.Distance(Vector3.zero, playerShadow.position) > 13 ? 3 : 2;
        if (oldScoreRate != scoreRate)
        {
            // The label changes only when the multiplier switches, so it keeps its scene text
            // until the first switch.
            lblScoreRate.text = "x" + scoreRate;
        }
        oldScoreRate = scoreRate;
    }

    private IEnumerator DestroyBall(Transform ball)
    {
        // Runs six seconds after the shot. It parks the pooled ball far off the court, frozen,
        // until MakeBall picks it again, unless the pool has already come round to it by then.
        int shot = ballShootCount;
        yield return new WaitForSeconds(6f);
        // With 3 pooled balls, if shot 5 has been followed by three more shots (count 8) within
        // six seconds, this ball has already been handed out again and is left alone.
        if (ballShootCount - shot >= balls.Count)
        {
            yield break;
        }
        Vector3 tPos;
        tPos.x = 0;
        tPos.y = 0;
        tPos.z = -999;
        ball.position = tPos;
        ball.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        yield return null;
    }

    private void Shoot(float size, float direction)
    {
        // Queued after any Aim; Idle is queued behind it at the end of the method.
        thisGameObject.animation.PlayQueued("Fire");

        // The ball is detached from the player and given gravity before its velocity is set.
        balls[ballCounter].parent = null;
        balls[ballCounter].rotation = Quaternion.identity;
        balls[ballCounter].rigidbody.useGravity = true;

        // position target
        Vector3 target = (Vector3.zero + playerShadow.position) / 20f;
        target.y = ballTargetDefaultY;
        target.z = 0;
        ballTarget.position = target;
        // With x and y zeroed only z remains, so the target faces straight along the z axis toward
        // the player side.
        Vector3 lookAt = ballTarget.position - playerShadow.position;
        lookAt.x = 0;
        lookAt.y = 0;
        ballTarget.rotation = Quaternion.LookRotation(lookAt);

        // In the target's local frame, power 1 leaves depth unchanged, power 0 aims one unit
        // shorter, and direction shifts it sideways.
        float distance = ballTarget.localPosition.z + (size - 1);
        float directionDistance = ballTarget.localPosition.x + (direction);

        // Mathf.Lerp clamps power to 0..1, so the landing height runs from 2 below to 2 above the
        // default; power 0.35 gives -0.6.
        float posY = ballTargetDefaultY + Mathf.Lerp(-2, 2, size);
        ballTarget.localPosition = new Vector3(directionDistance, posY, distance);

        #region
        // http://docs.unity3d.com/Documentation/ScriptReference/Rigidbody.AddForce.html
        // use method 2

        // object for dummy velocity
        Vector3 ballPos = new Vector3(balls[ballCounter].transform.position.x, 0, balls[ballCounter].transform.position.z);
        // Absolute vertical gap between the landing point and the ball, so it is never negative.
        float targetHeight = Vector3.Distance(
                            new Vector3(0, ballTarget.transform.position.y, 0),
                            new Vector3(0, balls[ballCounter].transform.position.y, 0)
                        );
        // Flight time grows with distance: 4 gives about 0.93 s and 7 about 1.13 s.
        float flightTime = 0.8f + ((ballDistance - 2) / 6 * 0.4f);
        // Half of g times t squared, with g made positive; at -9.81 and 1 s this is 4.905.
        // Dividing (gap + this) by t gives the upward speed that reaches the gap after t under
        // gravity, and the horizontal part covers the distance at constant speed.
        float extraRise = 0.5f * Physics.gravity.y * -1 * flightTime * flightTime;

        balls[ballCounter].transform.parent = null;
        // VelocityChange adds the velocity directly, ignoring mass.
        balls[ballCounter].rigidbody.AddForce((new Vector3(ballTarget.transform.position.x, targetHeight + extraRise, ballTarget.transform.position.z) - ballPos) / flightTime, ForceMode.VelocityChange);
        balls[ballCounter].rigidbody.angularVelocity = new Vector3(-50, 0, -20);
        // Constraints are lifted in the same step as the force, so the ball flies on the next
        // physics step.
        balls[ballCounter].rigidbody.constraints = RigidbodyConstraints.None;
        #endregion

        isBallReady = false;
        // Both coroutines take this ball; MakeBall later moves ballCounter on to the next one.
        StartCoroutine(DestroyBall(balls[ballCounter]));
        StartCoroutine(MakeBall());

        ballShootCount++;

        soundController.PlayShootSound();
        // The slider shows 90% of the shot power.
        PowerSlider.value = size * 0.9f;

        thisGameObject.animation.PlayQueued("Idle");
    }

    private IEnumerator MakeBall()
    {
        // The one-second wait is the reload time; the index then wraps, so 3 balls go 0, 1, 2, 0.
        yield return new WaitForSeconds(1f);
        ballCounter++;
        if (ballCounter > balls.Count - 1)
        {
            ballCounter = 0;
        }
        // The new ball is frozen while held, then placed at the launch point on the player.
        balls[ballCounter].rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        
        balls[ballCounter].position = launchPosition.position;
        balls[ballCounter].rotation = launchPosition.rotation;
        balls[ballCounter].parent = playerParent;
        balls[ballCounter].rotation = Quaternion.identity;
        
        // Only x and z come back from the container; y keeps whatever the last shot set.
        ballTarget.position = new Vector3(ballTargetContainer.position.x, ballTarget.position.y, ballTargetContainer.position.z);

        balls[ballCounter].rigidbody.transform.rotation = Quaternion.Euler(0, 0, 0);
        balls[ballCounter].rigidbody.transform.LookAt(ballTarget.transform);
        balls[ballCounter].transform.localEulerAngles = Vector3.zero;
        // Shooting is allowed again only after the ball is in place.
        isBallReady = true;

        shootTimer = 0;
        canControl = true;

        yield return null;
    }

    private void UpdateTimer()
    {
        // The clock stops once the round ends and while a control touch is active.
        if (isGameOver || isCompleted || isController)
        {
            return;
        }
        // timeStop is set one call earlier, so the zeroed clock stands for a frame before GameOver
        // runs.
        if (timeStop)
        {
            GameOver();
            return;
        }
        if (GameManager.gameState != Enums.GameState.play)
        {
            return;
        }

        timeLeft -= Time.deltaTime;
        // 75.4 s left gives 1 minute and 15.4 seconds, shown as 01:15. The cap keeps values like
        // 59.7 from rounding to 60 in the label.
        minutes = Mathf.Floor(timeLeft / 60);
        seconds = timeLeft % 60;
        if (seconds > 59)
        {
            seconds = 59;
        }
        // Floor turns any negative time into minus one minute; -0.01 s gives -1, which ends the
        // clock.
        if (minutes < 0)
        {
            timeStop = true;
            minutes = 0;
            seconds = 0;
        }
    }

    private void GameOver()
    {
        // Setting isGameOver first makes UpdateTimer and ShowBasket ignore any later calls.
        isGameOver = true;
        GameManager.gameState = Enums.GameState.gameOver;
        // Start reads this back, so the next round begins where this one ended.
        GameManager.playerPosition = playerShadow.position;
        soundController.PlayEndSound();

        NGUITools.SetActive(btnPause.gameObject, false);

        NGUITools.SetActive(blackBackground.gameObject, true);
        NGUITools.SetActive(scoreboard.gameObject, false);
        NGUITools.SetActive(PowerSlider.gameObject, false);

        topCamera.gameObject.SetActive(false);

        // ------------------------------------------

        lblGameOverScore.text = score + "/" + scoreTarget;
        if (score >= scoreTarget)
        {
            // Gameover - win
            lblScoreTitle.text = "Level Completed";
            // A win moves to the next level and stores it under the GameLevel key.
            GameManager.gameLevel++;
            GameManager.gameLevelTarget = GameManager.gameLevel + 4;
            PlayerPrefs.SetInt("GameLevel", GameManager.gameLevel);
            soundController.PlayWinSound();
        }
        else
        {
            // Gameover - lose
            lblScoreTitle.text = "Score";
            // On a loss the next-level button is hidden, leaving the other options.
            NGUITools.SetActive(btnNextLevel.gameObject, false);
            soundController.PlayLoseSound();
        }

        gameOverStatus = true;

        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            // Half the time the counter jumps to 99, so CheckInterstitial shows an interstitial
            // whenever interstitialMax is below 100.
            GameManager.interstitialCount = 99;
        }

        CheckInterstitial();
  
        StopCoroutine(UpdateTimerCoroutine());
    }

    private IEnumerator UpdateTimerCoroutine()
    {
        // Refreshes the label five times a second and stops looping once timeStop is set.
        while (!timeStop)
        {
            string tMinutes = minutes.ToString("00");
            string tSeconds = seconds.ToString("00");
            lblGameTime.text = tMinutes + ":" + tSeconds;
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void ShowBasket()
    {
        // Baskets after the round ends score nothing.
        if (isGameOver || isCompleted)
        {
            return;
        }

        basketCount++;

        // Score
        score += 1 * scoreRate;
        lblScore.text = score.ToString("0000");

        // Remainder
        remainder = score >= scoreTarget ? 0 : scoreTarget - score;
        lblRemainder.text = remainder.ToString("0000");

        if (score >= scoreTarget)
        {
            // isCompleted is set before GameOver, so the win branch runs and the clock stops.
            isCompleted = true;
            GameOver();
        }
    }

    /* -----------------------------------------------------------------------------
     *  NGUI & AUTORESIZE
     * --------------------------------------------------------------------------- */

    private void ScreenChanged()
    {
        ScreenSize.x = Screen.width;
        ScreenSize.y = Screen.height;
        // A landscape screen of 1920x1080 with units 16 and 9 gives 120x120-pixel cells.
        if (ScreenSize.x > ScreenSize.y)
        {
            // landscape
            horizontalSize = ScreenSize.x / landscapeHorizontalUnit;
            verticalSize = ScreenSize.y / landscapeVerticalUnit;
        }
        else
        {
            horizontalSize = ScreenSize.x / portraitHorizontalUnit;
            verticalSize = ScreenSize.y / portraitVerticalUnit;
        }
    }

    private IEnumerator StartGame()
    {
        // The countdown takes 0.9 s, then Go! blinks three times over 1.2 s before play starts.
        lblStart.text = "3";
        yield return new WaitForSeconds(0.3f);
        lblStart.text = "2";
        yield return new WaitForSeconds(0.3f);
        lblStart.text = "1";
        yield return new WaitForSeconds(0.3f);
        soundController.PlayStartSound();
        lblStart.text = "Go!";

        for (int i = 0; i < 6; i++)
        {
            if (i % 2 == 0)
            {
                lblStart.text = "Go!";
            }
            else
            {
                lblStart.text = string.Empty;
            }
            yield return new WaitForSeconds(0.2f);
        }
        // The start and level labels are hidden here; WaitAndStartGame shows the start label again
        // to count down.
        NGUITools.SetActive(lblStart.gameObject, false);
        NGUITools.SetActive(lblLevel.gameObject, false);

        NGUITools.SetActive(btnPause.gameObject, true);

        GameManager.gameState = Enums.GameState.play;
        yield return null;
    }

    public void PauseOnClick()
    {
        // Same 50% jump of the ad counter as in GameOver, on mobile only.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            GameManager.interstitialCount = 99;
        }

        CheckInterstitial();

        // Update returns at once in this state, and FixedUpdate slides the panel in and then sets
        // timeScale to 0.
        GameManager.gameState = Enums.GameState.paused;
        soundController.StopAmbianceSound();
        soundController.PlaySelectSound();
        
        // The top camera stays off until play resumes.
        topCamera.gameObject.SetActive(false);

        NGUITools.SetActive(btnPause.gameObject, false);

        pauseStatus = true;

        NGUITools.SetActive(lightBlackBackground.gameObject, true);

        soundController.PlayMenuSound();
    }

    public void ResumeOnClick()
    {
        StartCoroutine(WaitAndStartGame());
    }
    private IEnumerator WaitAndStartGame()
    {
        // The pause panel starts sliding out.
        pauseStatus = false;
        soundController.PlayMenuSound();
        NGUITools.SetActive(lblStart.gameObject, true);

        // WaitForSeconds runs on scaled time, so timeScale must be back at 1 before the countdown,
        // or it would never finish.
        Time.timeScale = 1;

        soundController.PlaySelectSound();
        soundController.PlayAmbianceSound();
        lblStart.text = "3";
        yield return new WaitForSeconds(0.6f);
        lblStart.text = "2";
        yield return new WaitForSeconds(0.6f);
        lblStart.text = "1";
        yield return new WaitForSeconds(0.6f);
        NGUITools.SetActive(lblStart.gameObject, false);
        NGUITools.SetActive(lightBlackBackground.gameObject, false);

        NGUITools.SetActive(btnPause.gameObject, true);

        soundController.PlayStartSound();

        // Counts toward the next interstitial without showing one here.
        GameManager.interstitialCount++;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdMobManager.instance.BannerHide();
        }

        // Play resumes only after the 1.8-second countdown.
        GameManager.gameState = Enums.GameState.play;
        topCamera.gameObject.SetActive(true);
        yield return null;
    }

    public void NextLevelOnClick()
    {
        // timeScale is global and survives a scene load, so it is reset before leaving.
        Time.timeScale = 1;
        System.GC.Collect();

        soundController.StopAmbianceSound();
        soundController.PlaySelectSound();

        GameManager.interstitialCount++;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdMobManager.instance.BannerHide();
        }

        // Next-level and restart do the same thing here; the new level number was already stored
        // in GameOver on a win. Street mode chooses Street, every other mode Stadium.
        GameManager.level = GameManager.gameMode == Enums.GameMode.street ? "Street" : "Stadium";
        Application.LoadLevel("LoadingScreen");
    }

    public void RestartOnClick()
    {
        Time.timeScale = 1;
        System.GC.Collect();

        soundController.StopAmbianceSound();
        soundController.PlaySelectSound();

        GameManager.interstitialCount++;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdMobManager.instance.BannerHide();
        }

        GameManager.level = GameManager.gameMode == Enums.GameMode.street ? "Street" : "Stadium";
        Application.LoadLevel("LoadingScreen");
    }

    public void MenuOnClick()
    {
        Time.timeScale = 1;
        System.GC.Collect();

        soundController.StopAmbianceSound();
        soundController.PlaySelectSound();

        GameManager.interstitialCount++;
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AdMobManager.instance.BannerHide();
        }

        GameManager.level = "Menu";
        Application.LoadLevel("LoadingScreen");
    }

    private void OnGUI()
    {
        // The arrows disappear once the round ends or while paused.
        if (isGameOver || isCompleted || GameManager.gameState == Enums.GameState.paused)
        {
            return;
        }

        GUI.backgroundColor = Color.clear;
        if (ScreenSize.x > ScreenSize.y)
        {
            // landscape
            GUI.DrawTexture(new Rect(horizontalSize, verticalSize * (landscapeVerticalUnit - 1), horizontalSize, verticalSize), imgDown);
            GUI.DrawTexture(new Rect(0, verticalSize * (landscapeVerticalUnit - 2), horizontalSize, verticalSize), imgLeft);
            GUI.DrawTexture(new Rect(horizontalSize, verticalSize * (landscapeVerticalUnit - 3), horizontalSize, verticalSize), imgUp);
            GUI.DrawTexture(new Rect(horizontalSize * 2, verticalSize * (landscapeVerticalUnit - 2), horizontalSize, verticalSize), imgRight);
        }
        else
        {
            GUI.DrawTexture(new Rect(horizontalSize, verticalSize * (portraitVerticalUnit - 1), horizontalSize, verticalSize), imgDown);
            GUI.DrawTexture(new Rect(0, verticalSize * (portraitVerticalUnit - 2), horizontalSize, verticalSize), imgLeft);
            GUI.DrawTexture(new Rect(horizontalSize, verticalSize * (portraitVerticalUnit - 3), horizontalSize, verticalSize), imgUp);
            GUI.DrawTexture(new Rect(horizontalSize * 2, verticalSize * (portraitVerticalUnit - 2), horizontalSize, verticalSize), imgRight);
        }

        GUI.matrix = GameManager.AutoResize();
    }

    private void CheckInterstitial()
    {
        // Ads run only on Android and iPhone. Each call shows the banner and counts; with
        // interstitialMax 3, a counter of 3 goes to 4, shows an interstitial and resets to 0.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Check advertising
            AdMobManager.instance.BannerShow();
            GameManager.interstitialCount++;
            if (GameManager.interstitialCount > GameManager.interstitialMax)
            {
                GameManager.interstitialCount = 0;
                AdMobManager.instance.InterstitialShow();
            }
        }
    }
}
