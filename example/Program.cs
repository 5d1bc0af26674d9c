// The start: plays Unity's part for the game's scripts. It builds the scene "main" as the Unity
// scene would hold it, runs the frames, delivers clicks and contacts from typed commands and prints
// the screen after each one.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    static GameObject ballFallPrefab, rateDialogPrefab;
    static ObstacleObject[] figurePrefabs;

    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed")
            {
                UnityEngine.Random.InitState(int.Parse(args[i + 1]));
            }
            else if (args[i] == "--prefs")
            {
                PlayerPrefs.file = args[i + 1];
            }
        }

        MakePrefabs();
        SceneManager.Register("main", BuildMain);
        SceneManager.LoadScene("main");
        Run(1);
        Print();

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                Do(words);
                Run(words[0] == "wait" ? float.Parse(words[1]) : 1);
                Print();
            }
        }
    }

    static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame();
        }
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
    {
        GameObject go = new GameObject(name, parent) { tag = tag };
        go.transform.position = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static void MakePrefabs()
    {
        ballFallPrefab = GameObject.Prefab("BallFall");
        ballFallPrefab.tag = "BallFall";
        ballFallPrefab.AddComponent<Rigidbody2D>();
        ballFallPrefab.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        ballFallPrefab.AddComponent<BallFall>();

        figurePrefabs = Enum.GetValues<ObstacleObjectType>().Select(type =>
        {
            GameObject figure = GameObject.Prefab(type.ToString());
            figure.tag = "Obstacle";
            ObstacleObject oo = figure.AddComponent<ObstacleObject>();
            oo.obstacleObjectType = type;
            figure.AddComponent<Text>();
            figure.AddComponent<SpriteRenderer>();
            GameObject body = Make("Body", figure.transform);
            Make("Collider", body.transform).AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            return oo;
        }).ToArray();

        rateDialogPrefab = GameObject.Prefab("RateDialog");
        RateDialog dialog = rateDialogPrefab.AddComponent<RateDialog>();
        dialog.ratePanelsContainerGO = Make("Panels", rateDialogPrefab.transform, active: false);
        dialog.listStartGO = Enumerable.Range(1, 5).Select(i => Make("Star" + i, dialog.ratePanelsContainerGO.transform, active: false)).ToArray();
        dialog.starsSlider = Make("StarsSlider", dialog.ratePanelsContainerGO.transform).AddComponent<Slider>();
        dialog.rateButtonGO = Make("RateButton", dialog.ratePanelsContainerGO.transform, active: false);
    }

    // What the Unity scene "main" holds. The screen is in world units: the play field spans
    // x -2.75..2.75 and y -4.5..4.5, balls start at the top, the anchor lines run bottom to top.
    static void BuildMain()
    {
        Make("Main Camera", null, tag: "MainCamera").AddComponent<Camera>();

        ConfigController config = Make("ConfigController", null).AddComponent<ConfigController>();
        config.config = new GameConfig
        {
            admob = new Admob { androidBanner = "banner-unit", androidInterstitial = "interstitial-unit", androidRewarded = "rewarded-unit" },
            adPeriod = 45,
            androidPackageID = "com.example.figureballs"
        };
        Application.identifier = config.config.androidPackageID;

        RateController rate = Make("RateController", null).AddComponent<RateController>();
        rate.rateDialogPrefab = rateDialogPrefab;
        rate.timeGameplay = 600;

        GameManager gm = Make("GameManager", null).AddComponent<GameManager>();
        gm.BallFallPrefab = ballFallPrefab;
        gm.ballFallStartPosition = Make("BallFallStartPosition", null, 0, 4.5f).transform;
        gm.directionLineGO = Make("DirectionLine", null, 0, 4.5f);
        gm.dataScriptableObject = ScriptableObject.CreateInstance<DataScriptableObject>();
        gm.dataScriptableObject.obstacleObjectArray = figurePrefabs;
        gm.anchorLinesArray = Enumerable.Range(0, 8).Select(i => Make("AnchorLine" + i, null, 0, i - 4).transform).ToArray();

        gm.ScoreText = Make("ScoreText", null).AddComponent<Text>();
        gm.BestScoreText = Make("BestScoreText", null).AddComponent<Text>();
        gm.CountBallFallText = Make("CountBallFallText", null).AddComponent<Text>();
        gm.UIHomeScreen = Make("HomeScreen", null, active: false);
        gm.UIHomeScreenMute = Make("MuteButton", gm.UIHomeScreen.transform);
        gm.UIHomeScreenUnmute = Make("UnmuteButton", gm.UIHomeScreen.transform);
        gm.UIPauseScreen = Make("PauseScreen", null, active: false);
        gm.UIGameOverScreen = Make("GameOverScreen", null, active: false);
        gm.ScoreTextGameOver = Make("ScoreTextGameOver", gm.UIGameOverScreen.transform).AddComponent<Text>();
        gm.BestScoreTextGameOver = Make("BestScoreTextGameOver", gm.UIGameOverScreen.transform).AddComponent<Text>();
        gm.UIFirstText1 = Make("FirstText1", null, active: false);
        gm.UIFirstText2 = Make("FirstText2", null, active: false);

        Make("PlayField", null).AddComponent<BoxCollider2D>().size = new Vector2(5.5f, 9);
        Make("PauseButton", null, 2.5f, 4.8f, "UI").AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        GameObject destroyer = Make("DestroyerBallFall", null, 0, -5.5f);
        destroyer.AddComponent<BoxCollider2D>().size = new Vector2(8, 1);
        destroyer.AddComponent<DestroyerBallFall>();
    }

    // A button acts only while its screen is shown.
    static void Do(string[] words)
    {
        GameManager gm = GameManager.Instance;
        bool home = gm.UIHomeScreen.activeSelf, over = gm.UIGameOverScreen.activeSelf;
        RateDialog dialog = UnityEngine.Object.FindObjectOfType<RateDialog>();
        switch (words[0])
        {
            case "play":
                if (home) gm.UIStartGame();
                break;
            case "sound":
                if (home) gm.UISoundButton();
                break;
            case "leaderboard":
                if (home || over) gm.UIShowLeaderboard();
                break;
            case "video":
                if (over) gm.OnRewardBasedVideoButtonClick();
                break;
            case "restart":
                if (over) gm.UIRestartGame();
                break;
            case "pause":
                if (!home && !over) gm.UIPauseGame();
                break;
            case "shoot":
                Input.SetMouseButton(true, new Vector3(float.Parse(words[1]), float.Parse(words[2])));
                Engine.Frame();
                Print();
                Input.SetMouseButton(false, Input.mousePosition);
                break;
            case "hit":
                int n = int.Parse(words[1]);
                if (gm.AllBallFalls.Count > 0 && n < gm.AllFigures.Count)
                {
                    GameObject figure = gm.AllFigures[n].gameObject;
                    Contact(gm.AllBallFalls[0], figure, figure.transform.GetChild(0).GetChild(0).GetComponent<BoxCollider2D>());
                }
                break;
            case "out":
                DestroyerBallFall destroyer = UnityEngine.Object.FindObjectOfType<DestroyerBallFall>();
                foreach (GameObject ball in gm.AllBallFalls.ToArray())
                {
                    Contact(ball, destroyer.gameObject, destroyer.GetComponent<BoxCollider2D>());
                }
                break;
            case "stars":
                if (dialog)
                {
                    dialog.starsSlider.value = int.Parse(words[1]) / 5f;
                    dialog.OnValueChangedStarsSlider();
                }
                break;
            case "rate":
                if (dialog && dialog.rateButtonGO.activeSelf) dialog.OnClickRateButton();
                break;
            case "wait":
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    // A ball touches a trigger: each side gets OnTriggerEnter2D with the other's collider.
    static void Contact(GameObject ball, GameObject other, Collider2D otherCollider)
    {
        ball.SendMessage("OnTriggerEnter2D", otherCollider);
        other.SendMessage("OnTriggerEnter2D", ball.GetComponent<BoxCollider2D>());
    }

    static void Print()
    {
        GameManager gm = GameManager.Instance;
        var screens = new[] { ("home", gm.UIHomeScreen), ("pause", gm.UIPauseScreen), ("gameover", gm.UIGameOverScreen), ("tutorial1", gm.UIFirstText1), ("tutorial2", gm.UIFirstText2) };
        Console.WriteLine("== state " + gm.CurrentState + ", time scale " + Time.timeScale);
        Console.WriteLine("shown: " + string.Join(" ", screens.Where(s => s.Item2.activeSelf).Select(s => s.Item1)));
        Console.WriteLine("sound button: " + (gm.UIHomeScreenMute.activeSelf ? "muted" : "unmuted"));
        Console.WriteLine("texts: " + gm.ScoreText.text + " | " + gm.BestScoreText.text + " | " + gm.CountBallFallText.text);
        if (gm.UIGameOverScreen.activeSelf)
        {
            Console.WriteLine("game over texts: " + gm.ScoreTextGameOver.text + " | " + gm.BestScoreTextGameOver.text);
        }
        for (int i = 0; i < gm.AllFigures.Count; i++)
        {
            ObstacleObject oo = gm.AllFigures[i];
            Color c = oo.GetComponent<SpriteRenderer>().color;
            Console.WriteLine($"figure {i}: row {oo.rowIndex} {oo.obstacleObjectType} weight {oo.weight} x {oo.transform.position.x:0.00} color #{(int)Math.Round(c.r * 255):x2}{(int)Math.Round(c.g * 255):x2}{(int)Math.Round(c.b * 255):x2}");
        }
        for (int i = 0; i < gm.AllBallFalls.Count; i++)
        {
            Rigidbody2D rb = gm.AllBallFalls[i].GetComponent<Rigidbody2D>();
            Console.WriteLine($"ball {i}: at ({rb.position.x:0.00}, {rb.position.y:0.00}) mass {rb.mass} velocity ({rb.velocity.x:0.00}, {rb.velocity.y:0.00})");
        }
        if (gm.directionLineGO.activeSelf)
        {
            Quaternion q = gm.directionLineGO.transform.rotation;
            Console.WriteLine($"aim: {(2 * Math.Atan2(q.z, q.w) * 180 / Math.PI + 360) % 360:0.0} degrees");
        }
        RateDialog dialog = UnityEngine.Object.FindObjectOfType<RateDialog>();
        if (dialog && dialog.ratePanelsContainerGO.activeSelf)
        {
            Console.WriteLine("rate dialog: stars " + dialog.listStartGO.Count(s => s.activeSelf) + ", rate button " + (dialog.rateButtonGO.activeSelf ? "shown" : "hidden"));
        }
    }
}
