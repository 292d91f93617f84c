using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as its users do, through the example host: a fresh start of the program for each
/// test, its log captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Restart();
        PlayerPrefs.DeleteAll();
        File.Delete(SaveFile);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Console.SetOut(output);
    }

    // The game's static state as a new start of the program has it.
    protected static void Restart()
    {
        AllManager.isGetCap = false;
        AllManager.selectCapNum = 1;
        AllManager.isAudio = true;
        AllManager.isShake = true;
        AllManager.capLockList = Enumerable.Range(0, 16).Select(i => i != 0).ToList();
        AllManager.adNum = 0;
        AllManager.playerName = "我";
        AllManager.topScore = 0;
        AllManager.day = 0;
        AllManager.capGetCount = 0;
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected static int Today => (DateTime.Now - DateTime.MinValue).Days;

    protected static string SaveFile => Path.Combine(Application.persistentDataPath, "Json.json");

    protected string Log => output.ToString();

    protected int Count(string text) => Regex.Matches(Log, Regex.Escape(text)).Count;

    protected void Open(string scene = "MainScene") => Host.Open(scene);

    // Opens the Demo scene as the host lays it out, with changes to its objects' inspector values.
    protected void OpenDemo(Action change)
    {
        Host.Open("Demo");
        Engine.Reset();
        Engine.RegisterScene("Variant", () =>
        {
            Scenes.DemoScene();
            change();
        });
        Engine.LoadScene("Variant");
        Engine.Frame();
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Run(command);
        }
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    protected static GameObject At(string path) => Host.Find(path);

    protected static T At<T>(string path) => Host.Find(path).GetComponent<T>();

    protected static string TextAt(string path) => At<Text>(path).text;

    protected static bool Shown(string path) => At(path).activeInHierarchy;

    protected static Player_Control Player => GoManager._instance.playerCs;

    protected static Save Saved => LitJson.JsonMapper.ToObject<Save>(File.ReadAllText(SaveFile));

    protected static void WriteSave(string name, int day, int capGetCount, int topScore = 0)
    {
        var save = new Save { save_playerName = name, save_topScore = topScore, save_isAudio = true, save_isShake = true, save_day = day, save_capGetCount = capGetCount, save_capLockList = AllManager.capLockList };
        File.WriteAllText(SaveFile, LitJson.JsonMapper.ToJson(save));
    }

    protected void StartRound() => Do("Canvas/StartPanel OnStartGameButton", "wait 1");

    // A round under way, with the player standing still far from the crowd and each rival alone.
    protected void Arena()
    {
        Open();
        Player.transform.position = new Vector3(200, 0, 0);
        for (int i = 0; i < 9; i++)
        {
            At("EnemyList/Enemy" + i).transform.position = new Vector3(1000 + 20 * i, 0, 0);
        }
        StartRound();
        Player.moveSpeed = 0;
        Player.transform.position = new Vector3(200, 0, 0);
    }

    protected static EnemyAI_Control Rival(int index, float x)
    {
        EnemyAI_Control rival = At<EnemyAI_Control>("EnemyList/Enemy" + index);
        rival.aiPath.speed = 0;
        rival.transform.position = new Vector3(x, 0, 0);
        return rival;
    }

    protected static Pedestrian_Control Walker(Vector3 at)
    {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Pedestrian"), At("PedestrianList").transform);
        go.transform.position = at;
        return go.GetComponent<Pedestrian_Control>();
    }

    // Gives a leader members, each recruited by contact, then lets their cool-down pass.
    protected static List<Pedestrian_Control> Recruit(Transform leader, int members)
    {
        var recruited = new List<Pedestrian_Control>();
        for (int i = 0; i < members; i++)
        {
            recruited.Add(Walker(leader.position));
            Frames(2);
        }
        Frames(20);
        return recruited;
    }
}
