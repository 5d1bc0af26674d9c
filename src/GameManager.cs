/*
 * Runs the game as a state machine. FixedUpdate runs a one-shot handler for Initializing,
 * Building, Processing and GameOver after switching to Busy, while Update reads aim input only in
 * GamersTurn. Releasing an aim shoots CountBallFall balls; when the last ball is removed through
 * RemoveFromAllBallFalls, Processing lifts every figure one anchor up and spawns a new row at
 * anchor 0, and a figure lifted past the last anchor triggers GameOver. Rows after the fifth come
 * from a queue filled by CalcNextNElements, and static fields carry services and launch flags
 * across scene reloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    private static GameManager _instance;

    /// <summary>
    /// Needs a Rigidbody2D, which both spawn methods fetch and push with an impulse.
    /// </summary>
    public GameObject BallFallPrefab;

    public Transform ballFallStartPosition;

    public DataScriptableObject dataScriptableObject;

    /// <summary>
    /// Polled by FixedUpdate and Update; ChangeState and the state handlers write it.
    /// </summary>
    public GameState CurrentState;

    /// <summary>
    /// Base weight for new circles. The scripted rows set it to 1, 2 and 3, then CalcNextNElements
    /// raises it as it generates rows, and the value carries over between its calls.
    /// </summary>
    public int weightFigureCurrent;
    /// <summary>
    /// A generated row raises the weight once 2 or 3 rows have passed since the last raise.
    /// </summary>
    const int everyNRawNewWeightFigure1 = 2;
    const int everyNRawNewWeightFigure2 = 3;

    /// <summary>
    /// Anchor 0 is where new rows appear. Each lift moves a figure to the next anchor, and lifting
    /// one that is already on the last anchor ends the game.
    /// </summary>
    public Transform[] anchorLinesArray;

    [Header("CalcNextNElements:")]
    public List<RawWithFigureData> nextRawWithFigureDataList = new List<RawWithFigureData>();

    /// <summary>
    /// Live figures and falling balls, used to clear the level and to detect the end of a volley.
    /// </summary>
    public List<ObstacleObject> AllFigures = new List<ObstacleObject>();
    public List<GameObject> AllBallFalls = new List<GameObject>();

    /// <summary>
    /// A ball figure appears every 5, 6 or 7 generated rows.
    /// </summary>
    const int everyNRawNewBallFigureCounter1 = 5;
    const int everyNRawNewBallFigureCounter2 = 6;
    const int everyNRawNewBallFigureCounter3 = 7;

    public float ballFallRelativeForce = 1;
    public float ballRelativeForce = 1;
    /// <summary>
    /// Half-width, in degrees, of the upward cone used by CreateBallFall2.
    /// </summary>
    public float angularDeviationInShootBallFall2 = 45;

    public GameObject directionLineGO;
    private bool startMove;
    /// <summary>
    /// World point under the finger and the aim vector; direction keeps the last aim until release
    /// shoots it.
    /// </summary>
    private Vector3 ray, direction;

    /// <summary>
    /// Static so one instance serves every reload of the scene.
    /// </summary>
    private static AdMob AdsObject;

    private static GoogleGameServices GPServices;

    private static AdmobRewardBasedVideoController admobRewardBasedVideoController;
    /// <summary>
    /// True only for the first Initializing pass in a process. Because it is static, it is already
    /// false in the GameManager created by the reload that pass triggers.
    /// </summary>
    private static bool _NewLaunchToday = true;
    private static bool isNowFirstStartApplication = false;

    public int currentLinesNumber = 0;
    public int Score;
    public int BestScore;
    public int CountBallFall;
    public Text ScoreText;
    public Text BestScoreText;
    public Text CountBallFallText;
    public GameObject UIGameOverScreen;
    public Text ScoreTextGameOver;
    public Text BestScoreTextGameOver;
    private bool gamePaused;
    private bool mute;
    public GameObject UIHomeScreen;
    public GameObject UIHomeScreenMute;
    public GameObject UIHomeScreenUnmute;
    public GameObject UIPauseScreen;

    public GameObject UIFirstText1;
    public GameObject UIFirstText2;

    /// <summary>
    /// Finds the scene's GameManager on first access and caches it in the static field.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Spawns countBalls balls, one every 0.5 s of scaled time, each pushed along direction. The
    /// count is read once at the call. Each ball goes into AllBallFalls so RemoveFromAllBallFalls
    /// can see when the volley is over.
    /// </summary>
    private IEnumerator CreateBallFall(int countBalls, Vector2 direction)
    {
        const float delay = 0.5f;
        const float delayDestroy = 5.0f;
        while (countBalls > 0)
        {
            countBalls--;
            GameObject go = Instantiate(BallFallPrefab);
            // Only z differs from the start point, and 2D physics ignores z.
            go.transform.position = ballFallStartPosition.position + Vector3.forward * -0.1f;
            Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
            // Direction is normalized, so shot strength is ballFallRelativeForce however far the
            // player dragged.
            rb.AddRelativeForce(direction.normalized * ballFallRelativeForce, ForceMode2D.Impulse);

            AllBallFalls.Add(go);

            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Busy stops Update from reading aim input during the volley.
    /// </summary>
    private void ShootBallFall(Vector2 direction)
    {
        ChangeState(GameState.Busy);
        StartCoroutine(CreateBallFall(CountBallFall, direction));
    }

    /// <summary>
    /// Launches one ball from a point at a random angle within angularDeviationInShootBallFall2 of
    /// straight up; for example, 45 gives 45 to 135 degrees.
    /// </summary>
    private void CreateBallFall2(Vector2 position)
    {
        GameObject go = Instantiate(BallFallPrefab);
        go.transform.position = (Vector3)position + Vector3.forward * -0.1f;
        Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
        float a = Random.Range(90 - angularDeviationInShootBallFall2, 90 + angularDeviationInShootBallFall2);
        // Strength factor is Random.value + 0.3 clamped to 1, so it lies between 0.3 and 1; a draw
        // of 0.9 gives 1.
        Vector2 randomVector2 = Vector2FromAngle(a).normalized * Mathf.Clamp01(Random.value + 0.3f);
        rb.AddRelativeForce(randomVector2 * ballRelativeForce, ForceMode2D.Impulse);

        AllBallFalls.Add(go);
    }

    /// <summary>
    /// Sets Busy at once and again when the 0.3 delay scheduled through Timer.Schedule fires, then
    /// spawns the ball at the given point.
    /// </summary>
    public void ShootBallFall2(Vector2 position)
    {
        ChangeState(GameState.Busy);

        Timer.Schedule(this, 0.3f, () =>
        {
            ChangeState(GameState.Busy);
            CreateBallFall2(position);
        });
    }

    /// <summary>
    /// Converts degrees to a unit vector: 0 gives (1, 0) and 90 gives (0, 1).
    /// </summary>
    public Vector2 Vector2FromAngle(float a)
    {
        a *= Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
    }

    private void Start()
    {
        // startMove starts false, so the aim line stays hidden until a press.
        directionLineGO.SetActive(startMove);
        ChangeState(GameState.Initializing);
    }

    public void ChangeState(GameState newState)
    {
        CurrentState = newState;
    }

    /// <summary>
    /// Each one-shot state is replaced by Busy before its handler runs. A handler therefore runs
    /// once per transition and can set the next state itself, which the next physics step picks up.
    /// </summary>
    private void FixedUpdate()
    {
        if (CurrentState == GameState.Initializing)
        {
            CurrentState = GameState.Busy;
            StateHandlerInitializing();
        }
        else if (CurrentState == GameState.Building)
        {
            CurrentState = GameState.Busy;
            StateHandlerBuilding();
        }
        else if (CurrentState == GameState.Processing)
        {
            CurrentState = GameState.Busy;
            StateHandlerProcessing();
        }
        else if (CurrentState == GameState.GameOver)
        {
            CurrentState = GameState.Busy;
            StateHandlerGameOver();
        }
        else if (CurrentState == GameState.Menu)
        {

        }
    }

    private void Update()
    {
        // Input is read in Update because button-down and touch phases last one frame, and
        // FixedUpdate can skip or repeat frames.
        if (CurrentState == GameState.GamersTurn)
        {
            StateUpdateGamersTurn();
        }
    }
    /// <summary>
    /// The controller is static, so it is created and initialized once per process.
    /// </summary>
    private void RewardBasedInit()
    {
        if (admobRewardBasedVideoController == null)
        {
            admobRewardBasedVideoController = new AdmobRewardBasedVideoController();
            admobRewardBasedVideoController.Init();
        }
    }

    public void OnRewardBasedVideoButtonClick()
    {
        if (admobRewardBasedVideoController != null)
        {
            admobRewardBasedVideoController.ShowRewardBasedVideo();
        }
    }
    /// <summary>
    /// Reward for a watched video: resumes play and removes figures above anchor 2.
    /// </summary>
    public void OnWatchedVideo()
    {
        UIResumeGame();
    }

    /// <summary>
    /// Appends n generated rows to the queue, shaping each row through three interleaved
    /// countdowns: weight raises, one heavier square or triangle after a raise, and ball figures. A
    /// nonzero everyNRawNewBallFigureCounterLoc fixes the first ball countdown, and 0 picks it at
    /// random.
    /// </summary>
    private void CalcNextNElements(int n = 20, int everyNRawNewBallFigureCounterLoc = 0)
    {
        // -1 means no heavier figure is pending.
        int counterRawsToBigWeightFigure = -1;
        int counterRaws = 0;

        int currentEveryNRawNewWeightFigure = Random.value < 0.5f ? everyNRawNewWeightFigure1 : everyNRawNewWeightFigure2;

        // With 1, the first row ends the countdown at 0 and the second generated row opens with a
        // ball.
        int counterRawsNewFigure = everyNRawNewBallFigureCounterLoc;
        // The second Random.value is a fresh draw, so 5 comes with 5%, 6 with 0.95 × 0.9 = 85.5%
        // and 7 with 9.5%.
        if (everyNRawNewBallFigureCounterLoc == 0)
        {
            if (Random.value <= 0.05f)
            {
                counterRawsNewFigure = everyNRawNewBallFigureCounter1;
            }
            else if (Random.value <= 0.9f)
            {
                counterRawsNewFigure = everyNRawNewBallFigureCounter2;
            }
            else
            {
                counterRawsNewFigure = everyNRawNewBallFigureCounter3;
            }
        }

        //Вероятности выпадения фигур
        List<int> probabilityList = GetProbabilityList();
        // Each row draws and removes one entry from the 100-entry list, so figure counts are drawn
        // without replacement and n must not exceed 100; callers pass 60 and 30.
        for (int i = 0; i < n; i++)
        {
            int indexProbability = Random.Range(0, probabilityList.Count);
            int chance = probabilityList[indexProbability];
            probabilityList.RemoveAt(indexProbability);

            RawWithFigureData rawWithFigureData = new RawWithFigureData();
            FigureData[] lineFigureData = new FigureData[chance];

            for (int j = 0; j < chance; j++)
            {
                FigureData figureData = new FigureData();
                figureData.weight = weightFigureCurrent;
                figureData.obstacleObjectType = ObstacleObjectType.Circle;

                // counterRaws only changes after a row, so the first figure of a due row resets it
                // and the whole row shares the raised weight. With a period of 2, raises fall on
                // the third, fifth, seventh generated row and so on.
                if (counterRaws == currentEveryNRawNewWeightFigure)
                {
                    counterRaws = 0;
                    currentEveryNRawNewWeightFigure = Random.value <= 0.3f ? everyNRawNewWeightFigure1 : everyNRawNewWeightFigure2;
                    weightFigureCurrent++;
                    figureData.weight = weightFigureCurrent;

                    {
                        // The second Random.value is a fresh draw: the heavier figure comes 1 row
                        // later with 50%, 2 rows later with 37.5% and 3 rows later with 12.5%.
                        if (Random.value <= 0.5f)
                            counterRawsToBigWeightFigure = 1;
                        else if (Random.value <= 0.75f)
                            counterRawsToBigWeightFigure = 2;
                        else
                            counterRawsToBigWeightFigure = 3;
                    }
                }

                // Only the first figure of the row reaches 0, because it is set back to -1 here;
                // later decrements keep the counter negative until the next raise.
                if (counterRawsToBigWeightFigure == 0)
                {
                    counterRawsToBigWeightFigure = -1;
                    if (Random.value < 0.5f)
                        figureData.obstacleObjectType = ObstacleObjectType.Square;
                    else
                        figureData.obstacleObjectType = ObstacleObjectType.Triangle;
                    // Adds 1 with 35% or 2 with 65% on top of the row weight.
                    figureData.weight = figureData.weight + (Random.value <= 0.35f ? 1 : 2);
                }

                
                // Checked last, so a ball replaces a heavier figure drawn for the same slot. The
                // reset spaces balls 5, 6 or 7 rows apart: a reset to 6 on one row places the next
                // ball six rows later.
                if (counterRawsNewFigure == 0)
                {
                    if (Random.value <= 0.05f)
                    {
                        counterRawsNewFigure = everyNRawNewBallFigureCounter1;
                    }
                    else if (Random.value <= 0.9f)
                    {
                        counterRawsNewFigure = everyNRawNewBallFigureCounter2;
                    }
                    else
                    {
                        counterRawsNewFigure = everyNRawNewBallFigureCounter3;
                    }

                    figureData.obstacleObjectType = ObstacleObjectType.Ball;
                    figureData.weight = 0;
                }


                lineFigureData[j] = figureData;
            }

            // The countdowns advance once per row, not once per figure.
            counterRaws++;
            counterRawsToBigWeightFigure--;
            counterRawsNewFigure--;

            rawWithFigureData.lineFigureData = lineFigureData;
            nextRawWithFigureDataList.Add(rawWithFigureData);
        }
    }

    /// <summary>
    /// Holds 100 entries: 8 ones, 70 twos, 20 threes and 2 fours, the possible figure counts per
    /// row.
    /// </summary>
    private List<int> GetProbabilityList()
    {
        List<int> probabilityList = new List<int>();

        AddToProbabilityList(probabilityList, 8, 1);
        AddToProbabilityList(probabilityList, 70, 2);
        AddToProbabilityList(probabilityList, 20, 3);
        AddToProbabilityList(probabilityList, 2, 4);

        return probabilityList;
    }

    private void AddToProbabilityList(List<int> probabilityList, int n, int countFigures)
    {
        for (int i = 0; i < n; i++)
        {
            probabilityList.Add(countFigures);
        }
    }
    /// <summary>
    /// Clears the level and builds the three scripted opening rows, lifting without animation
    /// between them, so rows 1, 2 and 3 end on anchors 2, 1 and 0. It needs at least three anchors,
    /// or the second lift ends the game; the state stays Busy until UIStartGame.
    /// </summary>
    private void StateHandlerBuilding()
    {
        print("StateHandlerBuilding");

        ClearAllLevelData();

        GetNextLineWithFigures();
        OffsetAllFigures(false);

        GetNextLineWithFigures();
        OffsetAllFigures(false);

        GetNextLineWithFigures();
    }

    /// <summary>
    /// Random.Range on ints excludes the upper bound, hence countMax + 1. Spacing divides the
    /// 5.5-wide field by count + 1, so 3 figures sit at -1.375, 0 and 1.375 before
    /// SortLineWithRawIndex lays out the row again.
    /// </summary>
    private void GetNextFigures(int countMin, int countMax, ObstacleObjectType obstacleObjectType, int weight)
    {
        int countInLine = Random.Range(countMin, countMax + 1);
        float distanceBetweenFigures = (xmax - xmin) / (countInLine + 1);
        for (int i = 0; i < countInLine; i++)
        {
            ObstacleObject oo = InstantiateObstacleObject(obstacleObjectType);
            // Ball figures keep their prefab's weight.
            if (oo.obstacleObjectType != ObstacleObjectType.Ball)
            {
                oo.UpdateWeight(weight);
            }

            float x = xmin + (i + 1) * distanceBetweenFigures;
            float y = anchorLinesArray[0].position.y;
            oo.SetPosition(new Vector2(x, y));

            AllFigures.Add(oo);
        }
    }

    /// <summary>
    /// Creates one figure without positioning it. SortLineWithRawIndex(0) places it afterwards, and
    /// only picks it up if its rowIndex is 0.
    /// </summary>
    private void GetNextFigures(ObstacleObjectType obstacleObjectType, int weight)
    {
        ObstacleObject oo = InstantiateObstacleObject(obstacleObjectType);
        if (oo.obstacleObjectType != ObstacleObjectType.Ball)
        {
            oo.UpdateWeight(weight);
        }
        AllFigures.Add(oo);
    }

    /// <summary>
    /// The enum value indexes the prefab array, so the array order must follow ObstacleObjectType,
    /// and each prefab must carry an ObstacleObject.
    /// </summary>
    private ObstacleObject InstantiateObstacleObject(ObstacleObjectType obstacleObjectType)
    {
        ObstacleObject[] obstacleObjectArray = dataScriptableObject.obstacleObjectArray;
        GameObject originalPrefab = obstacleObjectArray[(int)obstacleObjectType].gameObject;
        GameObject obstacleObjectGO = Instantiate(originalPrefab);
        ObstacleObject oo = obstacleObjectGO.GetComponent<ObstacleObject>();
        return oo;
    }

    /// <summary>
    /// Resetting currentLinesNumber makes GetNextLineWithFigures replay the scripted opening rows.
    /// </summary>
    private void ClearAllLevelData()
    {
        currentLinesNumber = 0;
        int countAllFigures = AllFigures.Count;
        for (int i = 0; i < countAllFigures; i++)
        {
            // Destroyed Unity objects compare equal to null, so entries already removed are
            // skipped.
            if (AllFigures[i] != null)
            {
                Destroy(AllFigures[i].gameObject);
            }
        }

        int countBallFall = AllBallFalls.Count;
        for (int i = 0; i < countBallFall; i++)
        {
            if (AllBallFalls[i] != null)
            {
                Destroy(AllBallFalls[i]);
            }
        }

        AllFigures.Clear();
        AllBallFalls.Clear();
    }

    /// <summary>
    /// A press starts aiming only when the point raycast (zero direction) hits a collider not
    /// tagged "UI". While aiming, touch moves steer the aim, and release shoots along the last
    /// direction. With a mouse only the press point sets the aim, because the drag branch reads
    /// touches only.
    /// </summary>
    private void StateUpdateGamersTurn()
    {
        // && binds tighter than ||, so this matches either a began phase on the first touch or a
        // left-button press.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began ||
            Input.GetMouseButtonDown(0))
        {
            if (Input.touchCount > 0)
            {
                ray = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
            }
            else
            {
                ray = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }

            RaycastHit2D hit = Physics2D.Raycast(
              new Vector2(ray.x, ray.y), Vector2.zero);
            if (hit || hit.transform)
            {
                if (hit.transform.tag == "UI")
                {

                }
                else
                {

                    // First-run hint: the first text is swapped for the second while aiming, and
                    // both hide on release.
                    if (isNowFirstStartApplication)
                    {
                        UIFirstText1.SetActive(false);
                        UIFirstText2.SetActive(true);
                    }
                    startMove = true;
                    directionLineGO.SetActive(startMove);

                    Moved();
                }
            }

        }
        else if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended ||
                 Input.GetMouseButtonUp(0))
        {
            if (startMove)
            {
                if (isNowFirstStartApplication)
                {
                    isNowFirstStartApplication = false;
                    UIFirstText1.SetActive(false);
                    UIFirstText2.SetActive(false);
                }

                startMove = false;
                directionLineGO.SetActive(startMove);

                ShootBallFall(direction);
            }
        }
        else if (startMove && Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                ray = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
                Moved();
            }
        }
    }

    public void Moved()
    {
        // direction is a Vector3; RotateNow and ShootBallFall use only its x and y.
        direction = ray - directionLineGO.transform.position;
        direction.Normalize();
        RotateNow(direction);

    }

    /// <summary>
    /// Aiming straight down, (0, -1), gives -90 - 90 - 180 = -360, which is no rotation, so the
    /// line object's unrotated pose is the downward aim. A zero vector leaves the last rotation in
    /// place.
    /// </summary>
    public void RotateNow(Vector2 direction)
    {
        if (direction != Vector2.zero)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90 - 180;
            directionLineGO.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }
    /// <summary>
    /// The first pass in a process creates the ad, reward and Play Games objects, then reloads
    /// "main". The new GameManager's Start re-enters Initializing, takes the else branch, resets
    /// score and UI, and moves to Building.
    /// </summary>
    private void StateHandlerInitializing()
    {
        if (_NewLaunchToday)
        {
            FirstLaunchCheck();
            AdsObject = new AdMob();
            RewardBasedInit();
            GPServices = new GoogleGameServices();
            _NewLaunchToday = false;
            SceneManager.LoadScene("main");
        }
        else
        {
            InitVars();


            UIHomeScreen.SetActive(true);

            ChangeState(GameState.Building);
        }
    }

    /// <summary>
    /// The PlayerPrefs flag marks the first run; that run also stores muted as 0 and enables the
    /// aiming hints.
    /// </summary>
    private void FirstLaunchCheck()
    {
        if (PlayerPrefs.GetInt("firstStartApplication", 0) == 0)
        {
            PlayerPrefs.SetInt("firstStartApplication", 1);
            isNowFirstStartApplication = true;

            PlayerPrefs.SetInt("muted", 0);

            Debug.Log("First launch!");
        }
        else
        {
            isNowFirstStartApplication = false;
        }
    }

    /// <summary>
    /// After 0.5 s every figure is lifted one anchor with a 0.1 s tween. 0.2 s later a new row
    /// appears at anchor 0 and the player gets the turn back.
    /// </summary>
    private void StateHandlerProcessing()
    {
        print("StateHandlerProcessing");

        Timer.Schedule(this, 0.5f, () =>
        {
            OffsetAllFigures(true);

            Timer.Schedule(this, 0.2f, () =>
            {
                GetNextLineWithFigures();
                ChangeState(GameState.GamersTurn);
            });
        });
    }

    private void GetNextLineWithFigures()
    {
        currentLinesNumber++;
        if (currentLinesNumber == 1)
        {
            weightFigureCurrent = 1;

            GetNextFigures(1, 3, ObstacleObjectType.Circle, 1);
        }
        else if (currentLinesNumber == 2)
        {
            GetNextFigures(1, 1, ObstacleObjectType.Square, 1);
            GetNextFigures(1, 2, ObstacleObjectType.Circle, 1);
        }
        else if (currentLinesNumber == 3)
        {
            GetNextFigures(1, 3, ObstacleObjectType.Circle, 1);
        }
        else if (currentLinesNumber == 4)
        {
            GetNextFigures(1, 3, ObstacleObjectType.Circle, 1);
        }
        else if (currentLinesNumber == 5)
        {
            weightFigureCurrent = 2;

            GetNextFigures(1, 1, ObstacleObjectType.Triangle, 2);
            GetNextFigures(1, 2, ObstacleObjectType.Circle, 2);
        }
        else
        {
            if (nextRawWithFigureDataList.Count == 0)
            {
                if (currentLinesNumber == 6)
                {
                    weightFigureCurrent = 3;

                    CalcNextNElements(60, 1);
                }
                else
                {
                    CalcNextNElements(30);
                }
            }

            RawWithFigureData rawWithFigureData = nextRawWithFigureDataList[0];
            nextRawWithFigureDataList.RemoveAt(0);
            var lineFigureData = rawWithFigureData.lineFigureData;
            int countLineFigureData = lineFigureData.Length;
            for (int i = 0; i < countLineFigureData; i++)
            {
                FigureData figureData = lineFigureData[i];
                GetNextFigures(figureData.obstacleObjectType, figureData.weight);
            }
        }

        // Lays out the new row, overriding the positions GetNextFigures gave.
        SortLineWithRawIndex(0);
    }
    private void OffsetAllFigures(bool withAnimation)
    {
        int count = AllFigures.Count;
        for (int i = 0; i < count; i++)
        {
            ObstacleObject oo = AllFigures[i];
            LiftUp(oo, withAnimation);
        }
    }

    /// <summary>
    /// Keeps x and moves the figure to the next anchor's y, tweened along a two-point path in 0.1
    /// s, with iTween sending "oncompleteLiftUpAnim" to the figure when done. With N anchors a
    /// figure survives N - 1 lifts; the next lift sets GameOver and leaves the figure in place.
    /// </summary>
    private void LiftUp(ObstacleObject oo, bool withAnimation)
    {
        int rowIndex = oo.rowIndex;
        rowIndex++;
        if (rowIndex < anchorLinesArray.Length)
        {
            float x = oo.transform.position.x; //тут получаем x от предыдущего уменьшенного положени
            float y = anchorLinesArray[rowIndex].position.y;
            if (withAnimation)
            {
                Vector3 v1 = oo.transform.position;
                Vector3 v2 = new Vector3(x, y); //следующее положение 
                Vector3[] path = new[] { v1, v2 };

                iTween.MoveTo(oo.gameObject, iTween.Hash("path", path, "time", 0.1f, "easetype", iTween.EaseType.linear, "oncomplete", "oncompleteLiftUpAnim", "oncompletetarget", oo.gameObject));
            }
            else
            {
                oo.SetPosition(new Vector2(x, y));
            }

            oo.rowIndex = rowIndex;
        }
        else
        {
            ChangeState(GameState.GameOver);
        }
    }

    /// <summary>
    /// Each removed figure scores 1, including those cleared by ClearAfterRewardVideo.
    /// </summary>
    public void RemoveFromAllFigures(ObstacleObject oo)
    {
        AllFigures.Remove(oo);


        AddScore();
    }

    /// <summary>
    /// Removing the last falling ball ends the volley, and Processing then adds the next row.
    /// </summary>
    public void RemoveFromAllBallFalls(GameObject go)
    {
        AllBallFalls.Remove(go);

        if (AllBallFalls.Count == 0)
        {
            ChangeState(GameState.Processing);
        }
    }
    /// <summary>
    /// Spreads the figures on the given row evenly across xmin to xmax in AllFigures order, then
    /// shifts the whole row 0.425 left or right. Two figures sit at about -0.917 and 0.917 before
    /// the shift, or -0.492 and 1.342 after a shift to the right.
    /// </summary>
    private void SortLineWithRawIndex(int rowIndex)
    {
        List<ObstacleObject> tempList = new List<ObstacleObject>();
        ObstacleObject oo;
        int count = AllFigures.Count;
        for (int i = 0; i < count; i++)
        {
            oo = AllFigures[i];
            if (oo.rowIndex == rowIndex)
            {
                tempList.Add(oo);
            }
        }

        float offsetMinMax = 0.425f * (Random.value < 0.5f ? -1 : 1);

        int countInLine = tempList.Count;
        float distanceBetweenFigures = (xmax - xmin) / (countInLine + 1);
        for (int i = 0; i < countInLine; i++)
        {
            oo = tempList[i];
            float x = xmin + (i + 1) * distanceBetweenFigures + offsetMinMax;
            float y = anchorLinesArray[0].position.y;
            oo.SetPosition(new Vector2(x, y));
        }
    }

    /// <summary>
    /// Figures above anchor 2 are collected first and removed afterwards, because
    /// RemoveFromAllFigures changes AllFigures while it is being scanned.
    /// </summary>
    private void ClearAfterRewardVideo()
    {
        List<ObstacleObject> tempList = new List<ObstacleObject>();
        ObstacleObject oo;
        for (int i = 0; i < AllFigures.Count; i++)
        {
            oo = AllFigures[i];
            if (oo != null)
            {
                if (oo.rowIndex > 2)
                    tempList.Add(oo);
            }
        }

        for (int i = 0; i < tempList.Count; i++)
        {
            oo = tempList[i];
            if (oo != null)
            {
                RemoveFromAllFigures(oo);
                Destroy(oo.gameObject);
            }
        }
    }

    #region UI and interface

    //UI

    private float xmin = -2.75f, xmax = 2.75f;

    /// <summary>
    /// Loads the saved mute flag and best score, and starts each game with one ball.
    /// </summary>
    private void InitVars()
    {
        mute = PlayerPrefs.GetInt("muted", 0) == 1;
        FigureColors.SetToBeginIndexInColorsArray();
        Score = 0;
        BestScore = PlayerPrefs.GetInt("BestScore", 0);
        CountBallFall = 1;
        UpdateUI();
        UpdateSoundButton();
    }
    private void UpdateUI()
    {
        ScoreText.text = Score.ToString();
        BestScoreText.text = "BEST:" + BestScore;
        CountBallFallText.text = CountBallFall + "x";
    }
    public void AddScore(int value = 1)
    {
        Score += value;
        UpdateUI();
    }

    public void AddCountBallFall(int value = 1)
    {
        CountBallFall += value;
        UpdateUI();
    }
    /// <summary>
    /// A time scale of 0 halts physics, scaled waits and the shot coroutine. The best score is
    /// saved only when beaten.
    /// </summary>
    public void ShowGameOver()
    {
        Time.timeScale = 0;

        //Показ рекламы в игре
        AdsObject.ShowInterstitial();

        if (BestScore < Score)
        {
            BestScore = Score;
            PlayerPrefs.SetInt("BestScore", BestScore);
        }
        UIGameOverScreen.SetActive(true);
        ScoreTextGameOver.text = Score.ToString();
        BestScoreTextGameOver.text = "BEST:" + BestScore;
    }

    /// <summary>
    /// Time.timeScale is global and survives the reload, so it is restored first. The new scene
    /// skips service setup because _NewLaunchToday is already false.
    /// </summary>
    public void UIRestartGame()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// Hides every overlay, including the home screen shown after game over, then clears figures
    /// above anchor 2.
    /// </summary>
    public void UIResumeGame()
    {
        Time.timeScale = 1;
        gamePaused = false;
        UIPauseScreen.SetActive(false);
        UIGameOverScreen.SetActive(false);
        UIHomeScreen.SetActive(false);//лаунч из меню после gameOver

        ClearAfterRewardVideo();
    }
    /// <summary>
    /// Toggles pause, freezing scaled time while the pause screen is shown.
    /// </summary>
    public void UIPauseGame()
    {
        gamePaused = !gamePaused;
        if (gamePaused)
        {
            UIPauseScreen.SetActive(true);
            Time.timeScale = 0;
        }
        else
        {
            UIPauseScreen.SetActive(false);
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// Flips and saves the mute flag, then swaps which mute button is visible.
    /// </summary>
    public void UISoundButton()
    {
        mute = mute ? false : true;
        PlayerPrefs.SetInt("muted", mute ? 1 : 0);
        UpdateSoundButton();
    }
    private void UpdateSoundButton()
    {
        if (mute)
        {
            UIHomeScreenMute.SetActive(true);
            UIHomeScreenUnmute.SetActive(false);
        }
        else
        {
            UIHomeScreenMute.SetActive(false);
            UIHomeScreenUnmute.SetActive(true);
        }
    }

    /// <summary>
    /// Hands control to the player and shows the first hint on the first run.
    /// </summary>
    public void UIStartGame()
    {
        Time.timeScale = 1;
        UIHomeScreen.SetActive(false);
        if (isNowFirstStartApplication)
        {
            UIFirstText1.SetActive(true);
            UIFirstText2.SetActive(false);
        }

        ChangeState(GameState.GamersTurn);
    }

    /// <summary>
    /// Score reporting is skipped inside GoogleGameServices when not signed in.
    /// </summary>
    private void StateHandlerGameOver()
    {
        ShowGameOver();

        GPServices.ReportScore(Score);
    }

    public void UIShowLeaderboard()
    {
        GPServices.ShowLeaderboard();
    }
    #endregion
}
