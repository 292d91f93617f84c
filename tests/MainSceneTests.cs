/*
 * Plays the main scene the way a user does, through host commands, and checks the save file, the
 * start screen, the round, the ranking board and the side panels. GameTest gives each test fresh
 * static state, empty PlayerPrefs and no save file. WriteSave seeds a save before Open, and Saved
 * reads back what the game wrote. Arena, Rival, Walker and Recruit stage positions so that
 * recruiting and absorbing happen only through contacts the test sets up. Time moves on with wait
 * commands or raw Frames.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests : GameTest
{
    /// <summary>
    /// Path of the start panel's name field, which "type" commands write into.
    /// </summary>
    private const string Name = "Canvas/StartPanel/NameInput";

    [Fact]
    public void J1_TheSaveIsWrittenWholeAndLoadedAtTheNextStart()
    {
        Open();
        // Starting writes the whole save: the typed name, today's day number and all 16 hat lock
        // flags.
        Do("type " + Name + " Zed", "Canvas/StartPanel OnStartGameButton");
        Assert.Equal("Zed", Saved.save_playerName);
        Assert.Equal(Today, Saved.save_day);
        Assert.Equal(16, Saved.save_capLockList.Count);

        // Restart clears the static name, so Zed can only come back from the save file.
        Restart();
        Open();
        Assert.Equal("Zed", AllManager.playerName);

        // A truncated JSON and an empty file must both fall back to the default name. The scene
        // must still build its points, the file must be rewritten as a readable save, and no error
        // may reach the log.
        foreach (string broken in new[] { "{\"save_playerName\":\"Bo", "" })
        {
            Restart();
            File.WriteAllText(SaveFile, broken);
            Open();
            Assert.Equal("我", At<InputField>(Name).text);
            Assert.NotEmpty(GoManager._instance.mayPointList);
            Assert.Equal("我", Saved.save_playerName);
        }
        Assert.DoesNotContain("Error:", Log);
    }

    [Fact]
    public void ANewDayResetsTheUnlockCountAndSavesIt()
    {
        // A save from today keeps the unlock count of 3. One dated yesterday resets it to 0 and is
        // rewritten with today's day.
        WriteSave("Kim", Today, 3);
        Open();
        Assert.Equal(3, AllManager.capGetCount);

        WriteSave("Kim", Today - 1, 3);
        Open();
        Assert.Equal(0, AllManager.capGetCount);
        Assert.Equal(0, Saved.save_capGetCount);
        Assert.Equal(Today, Saved.save_day);
    }

    [Fact]
    public void TheSaveSurvivesASceneReload()
    {
        Open();
        Do("type " + Name + " Zed", "Canvas/StartPanel OnStartGameButton", "wait 1");
        // The name changes only in memory, so after reloading through the Esc panel it must read
        // the saved Zed again, both statically and in the field.
        AllManager.playerName = "unsaved";
        Do("key Escape", "Canvas/EscPanel OnOkButton", "wait 0.1");
        Assert.Equal("Zed", AllManager.playerName);
        Assert.Equal("Zed", At<InputField>(Name).text);
    }

    [Fact]
    public void J2_StartScreenShowsTheSavedNameAndTopScore()
    {
        // Kim and a top score of 42 fill the name field and the TopScore text.
        WriteSave("Kim", Today, 0, 42);
        Open();
        Assert.Equal("Kim", At<InputField>(Name).text);
        Assert.Equal("42", TextAt("Canvas/StartPanel/TopScore"));
    }

    [Fact]
    public void J3_ColourButtonsStepTheTextureAndWrapAtBothEnds()
    {
        Open();
        // Textures cycle through Soldier01 to Soldier09. One right step gives 01, a left step from
        // there wraps to 09, and two right steps pass 01 to reach 02.
        Do("Canvas/StartPanel OnRightSelectColorButton");
        Assert.Equal("Soldier01", Player.playerMaterial.mainTexture.name);
        Do("Canvas/StartPanel OnLeftSelectColorButton");
        Assert.Equal("Soldier09", Player.playerMaterial.mainTexture.name);
        Do("Canvas/StartPanel OnRightSelectColorButton", "Canvas/StartPanel OnRightSelectColorButton");
        Assert.Equal("Soldier02", Player.playerMaterial.mainTexture.name);
    }

    [Fact]
    public void J4_HatButtonsStepTheHatsWrapAndShowTheLock()
    {
        Open();
        // Hat 15 is unlocked for this test. The ColorToggle turns the arrow buttons from textures
        // to hats, and two left steps wrap around to index 15.
        AllManager.capLockList[15] = false;
        Do("toggle Canvas/StartPanel/Toggles/ColorToggle", "Canvas/StartPanel OnLeftSelectColorButton", "Canvas/StartPanel OnLeftSelectColorButton");
        Assert.True(Shown("Player/Head/Hat15"));
        Assert.False(Shown("Player/Head/Hat00"));
        Assert.Equal(15, Player.haedIndex);
        Do("Canvas/StartPanel OnRightSelectColorButton", "Canvas/StartPanel OnRightSelectColorButton");
        Assert.True(Shown("Player/Head/Hat01"));
        Assert.True(Shown("Canvas/StartPanel/LockImage"));
        Assert.True(Shown("Canvas/StartPanel/UnlockButton"));
        Assert.Equal(0, Player.haedIndex);
        Do("Canvas/StartPanel OnLeftSelectColorButton");
        Assert.False(Shown("Canvas/StartPanel/LockImage"));
    }

    [Fact]
    public void J5_AHatIsUnlockedOnlyByACompletedVideo()
    {
        Open();
        // The hat reached here is index 2, locked like every index but 0 after Restart.
        Do("toggle Canvas/StartPanel/Toggles/ColorToggle", "Canvas/StartPanel OnRightSelectColorButton");
        // A failed video shows the failure hint and keeps the lock. Only a completed one unlocks
        // hat 2, hides both lock controls and saves an unlock count of 1; that makes two video
        // calls in all.
        Do("GoManager OnUnlockingCapButtonClick", "ADManager onVideoFailed");
        Assert.Equal("视频观看失败", TextAt("Canvas/hint/Text"));
        Assert.True(AllManager.capLockList[2]);
        Do("GoManager OnUnlockingCapButtonClick", "ADManager onVideoComplete");
        Assert.Equal(2, Count(".showVideo()"));
        Assert.False(AllManager.capLockList[2]);
        Assert.False(Shown("Canvas/StartPanel/LockImage"));
        Assert.False(Shown("Canvas/StartPanel/UnlockButton"));
        Assert.Equal(1, Saved.save_capGetCount);
        Assert.False(Saved.save_capLockList[2]);
    }

    [Fact]
    public void J6_TheStartButtonStartsTheRound()
    {
        Open();
        // Ann starts a round: the start panel and the rivals hide at once, the playing panel and
        // the last rival are up by 0.7 s, and half a second later the player has moved more than
        // 2.5 along z.
        Do("type " + Name + " Ann", "Canvas/StartPanel OnStartGameButton");
        Assert.False(Shown("Canvas/StartPanel"));
        Assert.False(Shown("EnemyList/Enemy0"));
        Assert.Equal("Ann", Saved.save_playerName);
        Do("wait 0.7");
        Assert.True(Shown("Canvas/PlayingPanel"));
        Assert.True(Shown("EnemyList/Enemy8"));
        float z = Player.transform.position.z;
        Do("wait 0.5");
        Assert.True(Player.transform.position.z > z + 2.5f);
        Assert.Equal("Ann", TextAt("Player/Canvas/name"));
        // The three timer digit texts joined read 159, one minute fifty-nine seconds.
        Assert.Equal("159", TextAt("Canvas/UIManager/Timer/Minute") + TextAt("Canvas/UIManager/Timer/SecondTens") + TextAt("Canvas/UIManager/Timer/Second"));
    }

    [Fact]
    public void TheStartButtonRefusesALockedHatAndALongNameAndDefaultsAnEmptyOne()
    {
        WriteSave("Kim", Today, 0);
        Open();
        string saved = File.ReadAllText(SaveFile);
        // One right step lands on a locked hat, so starting is refused with the locked hint. Two
        // left steps return to an unlocked hat, and the 3 s wait lets that hint go, since only one
        // hint shows at a time.
        Do("toggle Canvas/StartPanel/Toggles/ColorToggle", "Canvas/StartPanel OnRightSelectColorButton", "Canvas/StartPanel OnStartGameButton");
        Assert.Equal("该道具还未解锁！", TextAt("Canvas/hint/Text"));
        // A 9-character name is refused as well, and neither refusal touches the save file or the
        // static name.
        Do("Canvas/StartPanel OnLeftSelectColorButton", "Canvas/StartPanel OnLeftSelectColorButton", "wait 3", "type " + Name + " 123456789", "Canvas/StartPanel OnStartGameButton");
        Assert.Equal("名字过长！", TextAt("Canvas/hint/Text"));
        Assert.True(Shown("Canvas/StartPanel"));
        Assert.Equal(saved, File.ReadAllText(SaveFile));
        Assert.Equal("Kim", AllManager.playerName);
        // A type command with no text leaves the field empty, and starting then saves the same
        // default name Restart uses.
        Do("type " + Name, "Canvas/StartPanel OnStartGameButton");
        Assert.Equal("我", Saved.save_playerName);
        Assert.False(Shown("Canvas/StartPanel"));
    }

    [Fact]
    public void J7_TheAdCountShowsTheAdControlsAndTheVideoAddsTenFollowers()
    {
        Open();
        // The ad controls show at an ad count of 2 and hide at 1. At 3 the ad button asks for a
        // video, and completing it adds ten followers under Followers/Players, taking the count
        // from 1 to 11 and hiding the button.
        Do("GoManager SetAdNum 2");
        Assert.True(Shown("Canvas/StartPanel/AdControls"));
        Do("GoManager SetAdNum 1");
        Assert.False(Shown("Canvas/StartPanel/AdControls"));
        Do("GoManager SetAdNum 3", "GoManager OnAdButton");
        Assert.Equal(1, Count(".showVideo()"));
        Assert.Equal(1, Player.takeCount);
        Do("ADManager onVideoComplete", "wait 0.1");
        Assert.Equal(11, Player.takeCount);
        Assert.Equal("11", TextAt("Player/Canvas/takeCount"));
        Assert.Equal(10, At("Followers/Players").transform.childCount);
        Assert.False(Shown("Canvas/StartPanel/AdControls/AdButton"));
        // They walk with the player's recruits as one team.
        Do("Canvas/StartPanel OnStartGameButton", "wait 4");
        // The combined team must walk for 4 s without any error line in the log.
        Assert.Equal(0, Count("Error:"));
    }

    [Fact]
    public void J8_PedestriansComeInWavesTopUpsAndBatchesAtEverySpawnPoint()
    {
        Open();
        Transform points = At("GoManager/SpawnPoints").transform;
        // Ten pedestrians at start. By 5 s the list holds 140 and each spawn point has one batch
        // child; by 20.5 s it holds 160 and each point has two.
        Assert.Equal(10, At("PedestrianList").transform.childCount);
        Do("wait 5");
        Assert.Equal(140, At("PedestrianList").transform.childCount);
        for (int i = 0; i < points.childCount; i++)
        {
            Assert.Equal(1, points.GetChild(i).childCount);
        }
        Do("wait 15.5");
        Assert.Equal(160, At("PedestrianList").transform.childCount);
        for (int i = 0; i < points.childCount; i++)
        {
            Assert.Equal(2, points.GetChild(i).childCount);
        }
    }

    [Fact]
    public void J9_NineRivalsWaitWithTheirOwnNamesPlacesLayersStoresAndHats()
    {
        Open();
        // Rivals wait inactive until a round starts, each with a distinct name from enemyNameArray
        // and a distinct position. Rival i sits on layer 14+2i with children on 15+2i, stores them
        // under Enemy(i+1) and has character type i+2. Rival 0, for example, has layers 14 and 15,
        // store Enemy1 and type 2.
        var rivals = Enumerable.Range(0, 9).Select(i => At<EnemyAI_Control>("EnemyList/Enemy" + i)).ToList();
        Assert.All(rivals, r => Assert.False(r.gameObject.activeSelf));
        Assert.Equal(9, rivals.Select(r => r.enemyName).Distinct().Count());
        Assert.All(rivals, r => Assert.Contains(r.enemyName, AllManager.enemyNameArray));
        Assert.Equal(9, rivals.Select(r => r.transform.position.ToString()).Distinct().Count());
        Assert.Equal(Enumerable.Range(0, 9).Select(i => 14 + 2 * i), rivals.Select(r => r.gameObject.layer));
        Assert.Equal(Enumerable.Range(0, 9).Select(i => 15 + 2 * i), rivals.Select(r => r.childLayer));
        Assert.Equal(Enumerable.Range(1, 9).Select(i => "Enemy" + i), rivals.Select(r => r.childsStore.name));
        Assert.Equal(Enumerable.Range(2, 9).Select(i => (CharacterType)i), rivals.Select(r => r.characterType));
        Assert.All(rivals, r => Assert.True(r.headIndex < 15 && r.head.GetChild(r.headIndex).gameObject.activeSelf));
        Assert.Equal(new[] { Player.transform }.Concat(rivals.Select(r => r.transform)), GoManager._instance.playerList);
    }

    [Fact]
    public void J10_ThePlayerRecruitsAPedestrianOnContact()
    {
        // Arena leaves the player still at x 200, far from every rival, so the only contact is the
        // walker spawned on the player's position.
        Arena();
        Pedestrian_Control walker = Walker(Player.transform.position);
        // Two frames are enough for the contact. The walker joins the player's store and tag, the
        // count goes from 1 to 2, and the effect, the sound and the DeviceShake trace appear.
        Frames(2);
        Assert.Same(Player.transform, walker.lead_Transform);
        Assert.Same(Player.childsStore, walker.transform.parent);
        Assert.Equal("Player", walker.tag);
        Assert.Equal(2, Player.takeCount);
        Assert.Equal("2", TextAt("Player/Canvas/takeCount"));
        Assert.NotNull(walker.transform.Find("CharacterEffect(Clone)"));
        Assert.True(Shown("InfectMusic(Clone)"));
        Assert.Contains("currentActivity.DeviceShake()", Log);
    }

    [Fact]
    public void J11_MembersFollowTheirLeaderAndFreePedestriansTurnFromBuildings()
    {
        Arena();
        Pedestrian_Control member = Recruit(Player.transform, 1)[0];
        // Moved 5 units away, the member walks back within 30 frames and stops between 1.2 and 1.5
        // from the leader with zero speed.
        member.transform.position = Player.transform.position + new Vector3(5, 0, 0);
        Frames(30);
        Assert.InRange(Vector3.Distance(member.transform.position, Player.transform.position), 1.2f, 1.5f);
        Assert.Equal(0, member.moveSpeed);
        // A member copies the leader's hat on the next frame.
        Player.haedIndex = 4;
        Frames(1);
        Assert.True(member.head.Find("Hat04").gameObject.activeSelf);
        Assert.False(member.head.Find("Hat00").gameObject.activeSelf);

        // A free walker at x 8.4, z 27 is expected to turn left within three frames, its forward
        // vector gaining a negative x.
        Pedestrian_Control free = Walker(new Vector3(8.4f, 0, 27));
        Frames(3);
        Assert.True(free.isLeft);
        Assert.False(free.isRight);
        Assert.True(free.transform.forward.x < -0.05f);
    }

    [Fact]
    public void J12_TheRankingBoardFollowsEveryCountChange()
    {
        Arena();
        // Rival 0 at x 220 gathers 3 members and the player 1, so the board has to reorder as the
        // counts change. Rows 1 to 3 mirror the first three counts in playerList, and the this row
        // shows the player's rank and its count of 2.
        Recruit(Rival(0, 220).transform, 3);
        Recruit(Player.transform, 1);
        List<Transform> list = GoManager._instance.playerList;
        string Size(Transform t) => (t.GetComponent<EnemyAI_Control>()?.takeCount ?? t.GetComponent<Player_Control>().takeCount).ToString();
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(Size(list[i]), TextAt("Canvas/PlayingPanel/Rank/Row" + (i + 1) + "/rankCount"));
        }
        Assert.Equal((list.IndexOf(Player.transform) + 1).ToString(), TextAt("Canvas/PlayingPanel/Rank/this/ranking"));
        Assert.Equal("2", TextAt("Canvas/PlayingPanel/Rank/this/rankCount"));
        Assert.Equal("我", TextAt("Canvas/PlayingPanel/Rank/this/name"));
    }

    [Fact]
    public void TakeCountSortOrdersByCountAndTheThisRowShowsThePlayersRank()
    {
        Open();
        StartRound();
        List<Transform> list = GoManager._instance.playerList;
        // With the player at 6 among these nine counts, descending order 30, 9, 8, 7, 6 puts the
        // player fifth.
        int[] counts = { 5, 9, 1, 30, 2, 7, 3, 8, 4 };
        for (int i = 0; i < 9; i++)
        {
            At<EnemyAI_Control>("EnemyList/Enemy" + i).takeCount = counts[i];
        }
        Player.takeCount = 6;
        GoManager._instance.TakeCountSort();
        Assert.Equal(new[] { 30, 9, 8, 7, 6, 5, 4, 3, 2, 1 }, list.Select(t => t.GetComponent<EnemyAI_Control>()?.takeCount ?? t.GetComponent<Player_Control>().takeCount));
        Assert.Equal("5", TextAt("Canvas/PlayingPanel/Rank/this/ranking"));
        Assert.Equal("30", TextAt("Canvas/PlayingPanel/Rank/Row1/rankCount"));
        // Row 1 names the rival holding 30, the one given counts[3].
        Assert.Equal(list[0].GetComponent<EnemyAI_Control>().enemyName, TextAt("Canvas/PlayingPanel/Rank/Row1/name"));
    }

    [Fact]
    public void J13_TimeOutSavesTheBestScoreAndListsEveryTeam()
    {
        Open();
        // The player is parked far away and stopped, so it recruits no one and ends with a count,
        // and best score, of 1.
        Player.transform.position = new Vector3(200, 0, 0);
        StartRound();
        Player.moveSpeed = 0;
        // With the interval flag cleared, the game-over interstitial is refused, adding exactly
        // one more of the log lines counted in refused.
        ADManager._instance.hasInsert_Seconds = false;
        int refused = Count("==插屏间隔未到==");
        // StartRound's 1 s plus 119.5 s brings the timer to 000 and ends the round.
        Do("wait 119.5");
        Assert.Equal("000", TextAt("Canvas/UIManager/Timer/Minute") + TextAt("Canvas/UIManager/Timer/SecondTens") + TextAt("Canvas/UIManager/Timer/Second"));
        Assert.True(Shown("Canvas/GameOverPanel"));
        Assert.False(Shown("Canvas/PlayingPanel"));
        Assert.Equal(1, AllManager.topScore);
        Assert.Equal(1, Saved.save_topScore);
        Assert.True(Shown("GameWinMusic(Clone)"));
        Assert.Equal(refused + 1, Count("==插屏间隔未到=="));
        var teams = GoManager._instance.playerList.Select(t => t.GetComponent<EnemyAI_Control>()).ToList();
        var counts = new List<int>();
        // Each of the ten result rows names either a rival or the player. Only the player's row
        // uses the MyItem sprite, a die image marks a rival that is no longer alive, counts fall
        // in order, and no name repeats.
        for (int i = 1; i <= 10; i++)
        {
            string item = "Canvas/GameOverPanel/Items/Rank" + i + "/Itme" + i;
            EnemyAI_Control rival = teams.FirstOrDefault(r => r != null && r.enemyName == TextAt(item + "/name"));
            Assert.True(rival != null || TextAt(item + "/name") == "我");
            Assert.Equal(rival == null ? "MyItem" : null, At<Image>(item).sprite?.name);
            Assert.Equal(rival != null && !rival.isEnemyBeing, Shown(item + "/dieImg"));
            counts.Add(int.Parse(TextAt(item + "/takeCount")));
        }
        Assert.Equal(counts.OrderByDescending(c => c), counts);
        Assert.Equal(10, Enumerable.Range(1, 10).Select(i => TextAt("Canvas/GameOverPanel/Items/Rank" + i + "/Itme" + i + "/name")).Distinct().Count());
        // Spawning stops with the round, so Point0's batch count stays the same through the next
        // 21.3 s. Continue shows only after more than 1.3 s.
        int batch = At("GoManager/SpawnPoints/Point0").transform.childCount;
        Do("wait 1.3");
        Assert.False(Shown("Canvas/GameOverPanel/Continue"));
        Do("wait 20");
        Assert.True(Shown("Canvas/GameOverPanel/Continue"));
        Assert.Equal(batch, At("GoManager/SpawnPoints/Point0").transform.childCount);
        Do("Canvas/GameOverPanel OnCotinueButton");
        Assert.True(Shown("Canvas/StartPanel"));
    }

    [Fact]
    public void J14_TheAbsorbedPlayerSeesTheOverPanelAndCanContinueWithTenFollowers()
    {
        Arena();
        EnemyAI_Control rival = Rival(0, 220);
        Recruit(rival.transform, 1);
        // The rival with one member is moved onto the player and absorbs it. 2 plus the player's 1
        // gives the rival 3, and the player becomes a child of the rival's store.
        rival.transform.position = Player.transform.position;
        Frames(2);
        Assert.False(Player.isPlayerBeing);
        Assert.Same(rival.childsStore, Player.transform.parent);
        Assert.Equal(3, rival.takeCount);
        Assert.Equal("你被“" + rival.enemyName + "”除草了", TextAt("Canvas/OverPanel/Message"));
        // Return appears between 1.9 and 2.1 s. Continuing through a completed video resumes play
        // with ten followers added to what the player had.
        Do("wait 1.9");
        Assert.False(Shown("Canvas/OverPanel/Return"));
        Do("wait 0.2");
        Assert.True(Shown("Canvas/OverPanel/Return"));
        Do("Canvas/OverPanel OnContinueButtonClick", "ADManager onVideoComplete", "wait 1");
        Assert.False(Shown("Canvas/StartPanel"));
        Assert.True(Shown("Canvas/PlayingPanel"));
        Assert.True(Player.takeCount >= 11);
        Assert.True(Player.childsStore.childCount >= 10);
    }

    [Fact]
    public void J15_PauseStopsTimeAndAVideoAddsTenFollowers()
    {
        Open();
        StartRound();
        // Pausing sets timeScale to 0, so the timer's second digit holds. The pause buttons still
        // appear after 2 s.
        Do("open Canvas/PauseView");
        Assert.Equal(0, Time.timeScale);
        string second = TextAt("Canvas/UIManager/Timer/Second");
        Do("wait 1.9");
        Assert.Equal(second, TextAt("Canvas/UIManager/Timer/Second"));
        Assert.False(Shown("Canvas/PauseView/AddPeople"));
        Do("wait 0.1");
        Assert.True(Shown("Canvas/PauseView/AddPeople"));
        Assert.True(Shown("Canvas/PauseView/Return"));
        int count = Player.takeCount;
        // The video adds at least ten, closes the view and restores timeScale 1; leaving to the
        // main menu from pause also leaves timeScale at 1.
        Do("Canvas/PauseView AddPeopleContinue", "ADManager onVideoComplete", "wait 0.1");
        Assert.True(Player.takeCount >= count + 10);
        Assert.True(Player.childsStore.childCount >= 10);
        Assert.False(Shown("Canvas/PauseView"));
        Assert.Equal(1, Time.timeScale);
        Do("open Canvas/PauseView", "Canvas/PauseView ReturnMainMenu");
        Assert.True(Shown("Canvas/StartPanel"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void J16_TheBackKeyQuitsFromTheStartScreenAndOpensTheEscPanelInARound()
    {
        Open();
        // On the start screen Escape quits through the activity and shows no panel. In a round it
        // opens the Esc panel and requests an interstitial; a second Escape or Cancel closes it,
        // and OK returns to the start panel.
        Do("key Escape");
        Assert.Contains("currentActivity.Java_QuitGame()", Log);
        Assert.False(Shown("Canvas/EscPanel"));
        StartRound();
        Do("wait 1");
        int inserts = Count(".showInsert()");
        Do("key Escape");
        Assert.True(Shown("Canvas/EscPanel"));
        Assert.Equal(inserts + 1, Count(".showInsert()"));
        Do("key Escape");
        Assert.False(Shown("Canvas/EscPanel"));
        Do("key Escape", "Canvas/EscPanel OnCancelButton");
        Assert.False(Shown("Canvas/EscPanel"));
        Do("key Escape", "Canvas/EscPanel OnOkButton");
        Assert.True(Shown("Canvas/StartPanel"));
    }

    [Fact]
    public void J17_SettingsStartFromTheSaveAndSaveEachChange()
    {
        // Audio is off before opening, so the toggle must start from that value. Opening settings
        // adds one showInsert trace and one line counted in refused, and turning audio on starts
        // the music and saves true.
        AllManager.isAudio = false;
        Open();
        Do("wait 1");
        int inserts = Count(".showInsert()"), refused = Count("==插屏间隔未到==");
        Do("Canvas/StartPanel OnSettingButton");
        Assert.True(Shown("Canvas/SettingPanel"));
        Assert.Equal(inserts + 1, Count(".showInsert()"));
        Assert.Equal(refused + 1, Count("==插屏间隔未到=="));
        Assert.False(At<Toggle>("Canvas/SettingPanel/AudioToggle").isOn);
        Assert.True(At<Toggle>("Canvas/SettingPanel/ShakeToggle").isOn);
        Do("toggle Canvas/SettingPanel/AudioToggle");
        Assert.True(At<AudioSource>("AudioManager").isPlaying);
        Assert.True(Saved.save_isAudio);
        // Turning shake off saves false without vibrating; turning it back on saves true and logs
        // a vibration.
        Do("toggle Canvas/SettingPanel/ShakeToggle");
        Assert.False(Saved.save_isShake);
        Assert.DoesNotContain("Handheld.Vibrate()", Log);
        Do("toggle Canvas/SettingPanel/ShakeToggle");
        Assert.True(Saved.save_isShake);
        Assert.Contains("Handheld.Vibrate()", Log);
        Assert.False(Shown("Canvas/SettingPanel/Return"));
        Do("wait 2");
        Assert.True(Shown("Canvas/SettingPanel/Return"));
        Do("Canvas/SettingPanel OnColsePanelButton");
        Assert.False(Shown("Canvas/SettingPanel"));
    }

    [Fact]
    public void J18_TheCameraFollowsAndABuildingInTheWayTurnsSeeThrough()
    {
        Open();
        // Before the round the building uses the DoubleLucency material. Half a second into play
        // it shares the Material/Building asset, and the camera point sits on the player.
        Assert.Equal("DoubleLucency", At<MeshRenderer>("Building").sharedMaterial.name);
        StartRound();
        Do("wait 0.5");
        Assert.Same(Resources.Load<Material>("Material/Building"), At<MeshRenderer>("Building").sharedMaterial);
        Assert.Equal(Player.transform.position.ToString(), At("CameraPoint").transform.position.ToString());
    }

    [Fact]
    public void J19_OneHintAtATimeForThreeSeconds()
    {
        Open();
        // A second hint sent while one shows is dropped. The first stays past 2.8 s and is gone by
        // 3 s, so Find throws, and only then can a new hint show.
        Do("GoManager ShowHnit one", "GoManager ShowHnit two", "wait 2.8");
        Assert.Equal("one", TextAt("Canvas/hint/Text"));
        Do("wait 0.2");
        Assert.Throws<ArgumentException>(() => At("Canvas/hint"));
        Do("GoManager ShowHnit two");
        Assert.Equal("two", TextAt("Canvas/hint/Text"));
    }

    [Fact]
    public void J20_SoundsPlayOnlyWithAudioOn()
    {
        // With audio on the music plays and a button spawns its sound object.
        Open();
        Assert.True(At<AudioSource>("AudioManager").isPlaying);
        Do("Canvas/StartPanel OnRightSelectColorButton");
        Assert.True(Shown("ButtonMusic(Clone)"));
        // The save from the first Open is deleted, so the next Open starts from the static false
        // and not from a saved audio flag; then none of the three sound triggers spawns a
        // Music(Clone) root.
        File.Delete(SaveFile);
        AllManager.isAudio = false;
        Open();
        Assert.False(At<AudioSource>("AudioManager").isPlaying);
        Do("Canvas/StartPanel OnRightSelectColorButton", "AudioManager InfectMusic_Play", "AudioManager GameWinMusic_Play");
        Assert.DoesNotContain(Engine.Roots(), g => g.name.EndsWith("Music(Clone)"));
    }

    [Fact]
    public void J21_ChineseOrEnglishObjectsShowByTheDeviceLanguage()
    {
        // Under the en-US culture GameTest sets, the English objects show; zh-CN swaps which one
        // is active.
        Open();
        Assert.True(Shown("Canvas/English"));
        Assert.False(Shown("Canvas/Chinese"));
        CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
        Open();
        Assert.False(Shown("Canvas/English"));
        Assert.True(Shown("Canvas/Chinese"));
    }

    [Fact]
    public void J22_TheLoadingCoverHidesAndEnablingsAskForInterstitials()
    {
        Open();
        // The loading cover is still up at 1.9 s and gone at 2.1 s, and starting a round requests
        // one interstitial.
        Do("wait 1.9");
        Assert.True(Shown("Canvas/Loading"));
        Do("wait 0.2");
        Assert.False(Shown("Canvas/Loading"));
        int inserts = Count(".showInsert()");
        StartRound();
        Assert.Equal(inserts + 1, Count(".showInsert()"));

        // With strategy 0 an ad count of 2 no longer shows the ad controls, unlike J7.
        Open();
        ADManager._instance.ggtype = 0;
        Do("GoManager SetAdNum 2", "wait 0.1");
        Assert.False(Shown("Canvas/StartPanel/AdControls"));
    }
}
