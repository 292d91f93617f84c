// The scenes as their scene files would lay them out for the engine stand-in, with blank
// placeholders for art: MainScene with its Resources, and the Demo scene.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The one material every character's body uses; MainResources sets it, so it must run before
    /// any call to Character.
    /// </summary>
    private static Material soldier;

    public static void MainScene()
    {
        // First, because it sets the soldier material that Character needs for the Player below,
        // and registers the Resources the scripts load.
        MainResources();

        GameObject canvas = Go("Canvas");
        GameObject start = Panel("StartPanel", canvas, true);
        StartPanel startPanel = start.AddComponent<StartPanel>();
        startPanel.nameInputFile = Go("NameInput", start).AddComponent<InputField>();
        startPanel.topScoreLabel = Label("TopScore", start);
        startPanel.toggles = Go("Toggles", start);
        startPanel.colorTogglel = Switch("ColorToggle", startPanel.toggles, true);
        startPanel.capToggle = Switch("CapToggle", startPanel.toggles, false);
        startPanel.stimulateUIs = Go("AdControls", start, false);
        startPanel.stimulateUIs.AddComponent<ADGGType>();
        startPanel.AdButton = Panel("AdButton", startPanel.stimulateUIs, true);
        startPanel.lockimg = Panel("LockImage", start, false).GetComponent<Image>();
        startPanel.ulockButton = Panel("UnlockButton", start, false).AddComponent<Button>();

        GameObject settings = Panel("SettingPanel", canvas, false);
        Setting_UI setting = settings.AddComponent<Setting_UI>();
        setting.audioToggle = Switch("AudioToggle", settings, true);
        setting.ShakeToggle = Switch("ShakeToggle", settings, true);
        // Setting_UI's handlers are attached here in code, so a change of either toggle reaches
        // them.
        setting.audioToggle.onValueChanged.AddListener(setting.OnAudioToggle);
        setting.ShakeToggle.onValueChanged.AddListener(setting.OnShakeToggle);
        setting.returnBtn = Panel("Return", settings, false);
        startPanel.settingPanel = settings;

        UIManager ui = Go("UIManager", canvas).AddComponent<UIManager>();
        // The timer starts hidden; its three labels read 2, 0, 0, which shows 2:00.
        ui.timer = Go("Timer", ui.gameObject, false);
        ui.timeMinute_Text = Label("Minute", ui.timer, "2");
        ui.timeSScond_Text = Label("SecondTens", ui.timer, "0");
        ui.timeSecond_Text = Label("Second", ui.timer, "0");

        GameObject playing = Go("PlayingPanel", canvas, false);
        playing.AddComponent<InertEnable>();
        GameObject rank = Go("Rank", playing);
        rank.AddComponent<RankPanel>();
        // Three ranked rows and the player's own: "Row1".Substring(3) gives the rank label "1",
        // and the "this" row has a blank rank.
        foreach (string row in new[] { "Row1", "Row2", "Row3", "this" })
        {
            GameObject r = Go(row, rank);
            Label("ranking", r, row == "this" ? string.Empty : row.Substring(3));
            Label("rankCount", r);
            Label("name", r);
        }
        GameObject joystick = Panel("Joystick", playing, true);
        Panel("PauseButton", playing, true);
        ui.playingPanel = playing;

        GameObject pause = Panel("PauseView", canvas, false);
        PauseView pauseView = pause.AddComponent<PauseView>();
        pauseView.continueBtn = Panel("AddPeople", pause, false);
        pauseView.returnBtn = Panel("Return", pause, false);

        GameObject bed = Panel("OverPanel", canvas, false);
        GameBedPanel bedPanel = bed.AddComponent<GameBedPanel>();
        Text overMsg = Label("Message", bed);
        bedPanel.returnBtn = Panel("Return", bed, false);
        bedPanel.continueBtn = Panel("Continue", bed, true);

        GameObject over = Panel("GameOverPanel", canvas, false);
        GameOverPanel overPanel = over.AddComponent<GameOverPanel>();
        overPanel.items = Go("Items", over).transform;
        // Ten entries, each wrapped in its own RankN object, such as Items/Rank3/Itme3/takeCount;
        // each death mark (dieImg) starts hidden.
        for (int i = 1; i <= 10; i++)
        {
            GameObject item = Panel("Itme" + i, Go("Rank" + i, overPanel.items.gameObject), true);
            Panel("Image", item, true);
            Label("takeCount", item);
            Label("x", item, "x");
            Label("name", item);
            Panel("dieImg", item, false);
        }
        overPanel.resumeBtn = Panel("Continue", over, false);
        overPanel.gameBedPanel = bed;
        overPanel.itemSprite = new Sprite { name = "MyItem" };
        ui.gameOverPanel = over;

        GameObject esc = Panel("EscPanel", canvas, false);
        esc.AddComponent<EscPanel>();
        GameObject loading = Panel("Loading", canvas, true);
        loading.AddComponent<loadingEnable>();
        // Loading carries both scripts; isdelay is set on InertEnable only here, not on the one on
        // PlayingPanel.
        loading.AddComponent<InertEnable>().isdelay = true;
        // Two labels with opposite show modes; Chinese_show decides which of them appears.
        Label("Chinese", canvas).gameObject.AddComponent<Chinese_show>().chinaShow = Chinese_show.showType.chinese_show;
        Label("English", canvas).gameObject.AddComponent<Chinese_show>().chinaShow = Chinese_show.showType.english_show;

        AdManager();
        GameObject audio = Go("AudioManager");
        setting.bgAudioSoure = audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>();

        GameObject manager = Go("GoManager");
        GoManager goManager = manager.AddComponent<GoManager>();
        GameObject points = Go("SpawnPoints", manager);
        // Ten points, two for each i: one in the middle at z = 15 + 15i turned 180, and one at the
        // side. For i = 1 these are Point2 at (0, 0, 30) turned 180 and Point3 at (20, 0, 35)
        // turned -90; an even i puts the side point at x = -20 turned 90.
        for (int i = 0; i < 5; i++)
        {
            SpawnPoint(points, new Vector3(0, 0, 15 + 15 * i), 180);
            SpawnPoint(points, new Vector3(i % 2 == 0 ? -20 : 20, 0, 20 + 15 * i), i % 2 == 0 ? 90 : -90);
        }
        goManager.genericpPoint = points.transform;
        // The follower group starts inactive; SetParent with false keeps its local position under
        // GoManager.
        goManager.playerChlids = Followers("PlayerChlids", false);
        goManager.playerChlids.transform.SetParent(manager.transform, false);
        goManager.escPanel = esc;

        // The player is built as a character, but its Pedestrian_Control is disabled, and
        // Player_Control drives the same body and head.
        Pedestrian_Control body = Character("Player");
        GameObject player = body.gameObject;
        player.tag = "Player";
        body.enabled = false;
        Player_Control playerCs = player.AddComponent<Player_Control>();
        playerCs.character = body.character;
        playerCs.head = body.head;
        // The player wears the first hat, Hat00, the only one shown.
        body.head.GetChild(0).gameObject.SetActive(true);
        Go("RayPoint", player).transform.localPosition = new Vector3(0, 1, 0);
        // A Canvas inside the player carries its follower count, starting at 1, and its name above
        // the body.
        GameObject info = Go("Canvas", player);
        playerCs.takeCountLabel = Label("takeCount", info, "1");
        playerCs.nameLabel = Label("name", info);
        playerCs.playerMsguUIPanel = info;
        playerCs.overPanel = bed;
        playerCs.overMsgLabel = overMsg;
        playerCs.playingPanel = playing;
        playerCs.joystick = joystick;
        playerCs.doubleLucencyMaterial = new Material { name = "DoubleLucency" };
        startPanel.player = player.transform;

        GameObject cameraPoint = Go("CameraPoint");
        GameObject mainCamera = Go("MainCamera", cameraPoint);
        mainCamera.tag = "MainCamera";
        // The camera sits 12 up and 10 behind CameraPoint, pitched 45 degrees down.
        mainCamera.transform.localPosition = new Vector3(0, 12, -10);
        mainCamera.transform.localRotation = Quaternion.Euler(45, 0, 0);
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<Camera_Manager>();

        GameObject followers = Go("Followers");
        playerCs.childsStore = Go("Players", followers).transform;
        // Empty holders Enemy1 to Enemy9, one for each rival number from 2 to 10.
        for (int i = 1; i <= 9; i++)
        {
            Go("Enemy" + i, followers);
        }
        Go("playerLists");
        Go("PedestrianList");
        Go("InfectedPersonList");
        Go("EnemyList");

        // Each building is tagged Build, gets a box collider of the given size, and has its own
        // material registered under Material/ and its name.
        Building("Building", new Vector3(0, 4, -6), new Vector3(8, 8, 1));
        Building("Tower", new Vector3(12, 5, 30), new Vector3(6, 10, 6));
        Building("CubeWall", new Vector3(-30, 2, 50), new Vector3(1, 4, 100));
    }

    public static void DemoScene()
    {
        // PayManager shares the ADManager object in the Demo scene.
        AdManager().AddComponent<PayManager>();
        GameObject canvas = Go("Canvas");
        Demo demo = canvas.AddComponent<Demo>();
        demo.goodnum = Label("GoodNum", canvas);
        demo.menu = Panel("Menu", canvas, true);
    }

    private static void MainResources()
    {
        for (int i = 1; i <= 9; i++)
        {
            // Nine textures, Soldier01 to Soldier09; the shared material starts with the first.
            Resources.Register("Texture/Soldier0" + i, new Texture { name = "Soldier0" + i });
        }
        soldier = new Material { name = "Soldier", mainTexture = Resources.Load<Texture>("Texture/Soldier01") };

        Pedestrian_Control pedestrian = Character("Pedestrian");
        // Two trigger boxes, 0.8 left and right of the pedestrian and one unit ahead, each tied
        // back to it through Detection.
        Sensor("Detection_Right", pedestrian, 0.8f);
        Sensor("Detection_Left", pedestrian, -0.8f);
        Resources.Register("Pedestrian", pedestrian.gameObject);

        // The Enemy prefab's Pedestrian_Control is disabled; EnemyAI_Control drives the body, with
        // AIPath and Seeker added next to it.
        Pedestrian_Control body = Character("Enemy");
        body.enabled = false;
        GameObject enemy = body.gameObject;
        enemy.tag = "Enemy";
        EnemyAI_Control enemyCs = enemy.AddComponent<EnemyAI_Control>();
        enemyCs.character = body.character;
        enemyCs.head = body.head;
        GameObject labels = Go("Canvas", enemy);
        enemyCs.takeCountLabel = Label("takeCount", labels, "1");
        enemyCs.nameLabel = Label("name", labels);
        enemy.AddComponent<AIPath>();
        enemy.AddComponent<Seeker>();
        Resources.Register("Enemy", enemy);

        // This group is active, unlike the PlayerChlids group that GoManager holds in the scene.
        Resources.Register("PlayerChildren", Followers("PlayerChildren", true));
        Resources.Register("CharacterEffect", Go("CharacterEffect"));
        // With a null parent the hint panel is a root of its own.
        GameObject hint = Panel("hint", null, true);
        Label("Text", hint);
        Resources.Register("hint", hint);
        foreach (string sound in new[] { "ButtonMusic", "InfectMusic", "GameWinMusic" })
        {
            GameObject go = Go(sound);
            go.AddComponent<AudioSource>();
            Resources.Register("Audio/" + sound, go);
        }
    }

    private static GameObject AdManager()
    {
        GameObject go = Go("ADManager");
        go.AddComponent<ADManager>();
        GameObject canvas = Go("Canvas", go);
        Panel("Image", canvas, false);
        GameObject test = Go("ADTest", canvas);
        Panel("InsertTest", test, false);
        // The banner test panel has a 1080 by 150 rect.
        Panel("bannerTest", test, false).AddComponent<RectTransform>().rect = new Rect(0, 0, 1080, 150);
        Panel("videoTest", test, false);
        Panel("gameCenterDialog", test, false);
        return go;
    }

    // A character with a body, sixteen named hats (none shown) and Pedestrian_Control.
    private static Pedestrian_Control Character(string name)
    {
        GameObject go = Go(name);
        go.AddComponent<CharacterController>();
        go.AddComponent<Animator>();
        SkinnedMeshRenderer skin = Go("Character", go).AddComponent<SkinnedMeshRenderer>();
        skin.sharedMaterial = soldier;
        GameObject head = Go("Head", go);
        head.transform.localPosition = new Vector3(0, 2, 0);
        for (int i = 0; i < 16; i++)
        {
            // The "00" format names the hats Hat00 to Hat15; all start hidden.
            Go("Hat" + i.ToString("00"), head, false);
        }
        // Pedestrian_Control is added last and given the skin's transform as character and the
        // head.
        Pedestrian_Control control = go.AddComponent<Pedestrian_Control>();
        control.character = skin.transform;
        control.head = head.transform;
        return control;
    }

    private static void Sensor(string name, Pedestrian_Control pedestrian, float x)
    {
        GameObject go = Go(name, pedestrian.gameObject);
        go.transform.localPosition = new Vector3(x, 1, 1);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.6f, 1, 1.6f);
        go.AddComponent<Detection>().pedestrian_Control = pedestrian;
    }

    // A group of ten followers tagged Player, in a ring around its centre.
    private static GameObject Followers(string name, bool active)
    {
        GameObject group = Go(name, null, active);
        for (int i = 0; i < 10; i++)
        {
            // Each child is a full character, so MainResources must already have set the soldier
            // material.
            Pedestrian_Control child = Character("PlayerChild");
            child.tag = "Player";
            // The player's members' layer in a round (the player's 10 + 1), as the prefab has it.
            child.gameObject.layer = 11;
            child.transform.SetParent(group.transform, false);
            // Turning (0, 0, -2.5) by 36i degrees about y spreads ten children 2.5 apart from the
            // centre: i = 0 sits at (0, 0, -2.5) and i = 5 at (0, 0, 2.5).
            child.transform.localPosition = Quaternion.Euler(0, 36 * i, 0) * new Vector3(0, 0, -2.5f);
        }
        return group;
    }

    private static void SpawnPoint(GameObject parent, Vector3 position, float turn)
    {
        // The name comes from the count before the point is added, so the first is Point0.
        GameObject point = Go("Point" + parent.transform.childCount, parent);
        point.transform.localPosition = position;
        point.transform.localRotation = Quaternion.Euler(0, turn, 0);
    }

    private static void Building(string name, Vector3 position, Vector3 size)
    {
        GameObject go = Go(name);
        go.tag = "Build";
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = size;
        Material material = new Material { name = name };
        Resources.Register("Material/" + name, material);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
    }

    private static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // Passing false keeps the values as local to the parent, so the positions set later
            // are relative to it.
            go.transform.SetParent(parent.transform, false);
        }
        // Set after parenting, so an object made inactive is inactive from the start.
        go.SetActive(active);
        return go;
    }

    private static GameObject Panel(string name, GameObject parent, bool active)
    {
        GameObject go = Go(name, parent, active);
        go.AddComponent<Image>();
        return go;
    }

    private static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Go(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Toggle Switch(string name, GameObject parent, bool on)
    {
        Toggle toggle = Go(name, parent).AddComponent<Toggle>();
        toggle.isOn = on;
        return toggle;
    }
}
