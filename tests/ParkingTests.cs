/*
 * Drives whole parking levels built by ParkingLevel.Build through simulated time with Engine.Run,
 * then checks what the scene shows and what PlayerPrefs keeps. Each fact builds its level and lets
 * a little time pass. It then calls Park, Hit, the MySceneManager buttons or purchase callbacks,
 * and reads panels, texts, lives, Time.timeScale and saved values. Checks placed between
 * Engine.Run calls pin down how long handoffs, hit cooldowns and ad shows take.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ParkingTests : LevelTest
{
    [Fact]
    public void ParkingTheOnlyTruckEndsTheLevelWithItsReward()
    {
        // After the truck at index 0 parks, its spot turns Green and is hidden, and the next panel
        // shows level 5 with a reward of 500.
        ParkingLevel level = ParkingLevel.Build(5, 1);
        Engine.Run(0.5f);
        level.Park(0);

        Assert.Equal("Green", level.spots[0].GetComponent<Renderer>().material.name);
        Assert.False(level.spots[0].gameObject.activeSelf);
        Assert.True(level.scene.nextPanel.activeSelf);
        Assert.Equal("5", level.scene.numLevelCompleteText.text);
        Assert.Equal("500", level.scene.totalRewardText.text);
        // The reward also reaches the stored coin total, and the three-star rating is saved under
        // the key built from the level number.
        Assert.Equal(500, PlayerPrefs.GetInt("StoreTotalValue"));
        Assert.Equal("ThreeStars", level.stars.sprite.name);
        Assert.Equal(3, PlayerPrefs.GetInt("Level5"));
    }

    [Fact]
    public void AParkedTruckHandsTheSpotCameraAndControlToTheNext()
    {
        ParkingLevel level = ParkingLevel.Build(5);
        level.parking.transporterTruck = true;
        Engine.Run(0.5f);
        level.Park(0);
        RCC_CarControllerV3 first = level.trucks[0].GetComponent<RCC_CarControllerV3>(), second = level.trucks[1].GetComponent<RCC_CarControllerV3>();

        // Parking hands over in stages. At once the first truck stops, the first AudioSource on
        // the parking object plays, the next spot appears and the first task toggle is ticked. By
        // 0.8 s the camera and shadow follow the second truck, but it cannot be driven yet; by 1.0
        // s it drives with its engine on.
        Assert.False(first.canControl || first.engineRunning);
        Assert.True(level.parking.GetComponents<AudioSource>()[0].isPlaying);
        Assert.True(level.spots[1].gameObject.activeSelf);
        Assert.True(level.scene.taskStatus.transform.GetChild(0).GetComponent<Toggle>().isOn);
        Engine.Run(0.8f);
        Assert.Equal(level.trucks[1], level.camera.playerCar);
        Assert.Equal(level.trucks[1].gameObject, level.shadow.FollowTarget);
        // (13, 3, 0) is where the camera is expected to stand once it follows the second truck.
        Assert.Equal(new Vector3(13, 3, 0), level.camera.transform.position);
        Assert.False(second.canControl);
        Engine.Run(0.2f);
        Assert.True(second.canControl && second.engineRunning);
        // The next panel stays closed while a truck is still unparked, and opens on the second
        // Park call.
        Assert.False(level.scene.nextPanel.activeSelf);
        level.Park(1);
        Assert.True(level.scene.nextPanel.activeSelf);
    }

    [Fact]
    public void AnAskewOrMovingTruckDoesNotPark()
    {
        ParkingLevel level = ParkingLevel.Build(5, 1);
        Engine.Run(0.5f);
        Transform truck = level.trucks[0], spot = level.spots[0];
        Collider body = truck.GetChild(0).GetComponent<Collider>();
        // Each OnTriggerStay is sent by hand after posing the truck, so the spot judges one pose
        // at a time: 20° off axis leaves it Orange.
        truck.position = spot.position;
        truck.rotation = Quaternion.Euler(0, 20, 0);
        spot.gameObject.SendMessage("OnTriggerStay", body);
        Assert.Equal("Orange", spot.GetComponent<Renderer>().material.name);

        // Facing 180°, backed into the spot, still counts as aligned, and a speed of 0.1 along z
        // is slow enough to turn it Green.
        truck.rotation = Quaternion.Euler(0, 180, 0);
        truck.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -0.1f);
        spot.gameObject.SendMessage("OnTriggerStay", body);
        Assert.Equal("Green", spot.GetComponent<Renderer>().material.name);

        // With transporterTruck set, a sideways offset of 0.45 is too far: the spot stays Orange
        // and active, so nothing parks.
        level.parking.transporterTruck = true;
        truck.GetComponent<Rigidbody>().velocity = Vector3.zero;
        truck.position = spot.position + new Vector3(0.45f, 0, 0);
        spot.gameObject.SendMessage("OnTriggerStay", body);
        Assert.Equal("Orange", spot.GetComponent<Renderer>().material.name);
        Assert.True(spot.gameObject.activeSelf);

        // A trigger collider added to the parking object shows the enter/exit swap. Entering the
        // spot makes that collider solid while the spot's own collider stays a trigger, and
        // leaving turns it back into a trigger.
        Collider solid = level.parking.gameObject.AddComponent<BoxCollider>();
        solid.isTrigger = spot.GetComponent<Collider>().isTrigger = true;
        spot.gameObject.SendMessage("OnTriggerEnter", body);
        Assert.False(solid.isTrigger);
        Assert.True(spot.GetComponent<Collider>().isTrigger);
        spot.gameObject.SendMessage("OnTriggerExit", body);
        Assert.True(solid.isTrigger);
    }

    [Fact]
    public void LevelTwelveLocksTheNextLevelAndKeepsThreeStars()
    {
        // Level 12 starts with a saved best of three stars and exactly 30000 coins, the price of
        // ThreeLives. Buying lives therefore leaves 0 coins before the reward is added.
        PlayerPrefs.SetInt("Level12", 3);
        PlayerPrefs.SetInt("StoreTotalValue", 30000);
        ParkingLevel level = ParkingLevel.Build(12, 1);
        Engine.Run(0.5f);
        level.scene.ThreeLives();
        level.Park(0);

        // Without the levels purchase, level 12's next-level button is not interactable.
        Assert.False(level.scene.nextPanel.transform.GetChild(1).GetComponent<Button>().interactable);
        Assert.Equal("360", level.scene.carDamagePenaltyText.text);
        // The panel shows a 360 car-damage penalty and a total of 840. Since 30000 − 30000 + 840 =
        // 840, the stored total equals the reward.
        Assert.Equal("840", level.scene.totalRewardText.text);
        Assert.Equal(840, PlayerPrefs.GetInt("StoreTotalValue"));
        // This run rates two stars, but the saved three stars for Level12 are kept.
        Assert.Equal("TwoStars", level.stars.sprite.name);
        Assert.Equal(3, PlayerPrefs.GetInt("Level12"));
    }

    [Fact]
    public void EveryKindOfHitCostsOneLifeAndTheLastEndsTheLevel()
    {
        ParkingLevel level = ParkingLevel.Build(5, 1);
        Transform truck = level.trucks[0];
        // The Trailer with TrailerHit is parented after the truck's body child, so
        // truck.GetChild(1) below is that trailer. The traffic car gets an AI-tagged collider, and
        // a second AI-tagged collider stands alone as a parked car.
        Make("Trailer", truck, typeof(TrailerHit));
        GameObject traffic = Make("TrafficCar", null, typeof(Rigidbody));
        Collider trafficBody = Tagged("AI", traffic.transform), parkedCar = Tagged("AI");
        Engine.Run(0.5f);

        // Two wall hits in a row cost only one life, 5 to 4, because the second lands while the
        // first is still being handled.
        Hit(truck, level.wall);
        Hit(truck, level.wall);
        Engine.Run(0.4f);
        Assert.Equal(4, level.parking.nLife);
        // Losing that life hides life icon 4 and plays the second AudioSource on the parking
        // object.
        Assert.False(Active(level.scene.livesParent, 4));
        Assert.True(level.parking.GetComponents<AudioSource>()[1].isPlaying);
        Engine.Run(0.5f);
        // Each later hit is a second apart so that it counts. Traffic (whose car is then
        // destroyed), the trailer and a loose RigidHit part take lives from 4 to 3 to 2 to 1.
        Hit(truck, trafficBody);
        Engine.Run(1);
        Assert.False(traffic);
        Hit(truck.GetChild(1), level.wall);
        Engine.Run(1);
        Hit(Add<RigidHit>("LoosePart"), level.wall);
        Engine.Run(1);
        Assert.Equal(1, level.parking.nLife);
        Assert.False(level.scene.endPanel.activeSelf);

        // The last life goes to an RCC_Car_RigidHit part striking an AI car, which is retagged
        // Wall. At 0 lives the end panel opens with its Animator on, the truck's controller is
        // disabled and time slows to 0.01.
        Hit(Add<RCC_Car_RigidHit>("Cab"), parkedCar);
        Assert.Equal("Wall", parkedCar.tag);
        Engine.Run(1);
        Assert.Equal(0, level.parking.nLife);
        Assert.True(level.scene.endPanel.activeSelf && level.scene.endPanel.GetComponent<Animator>().enabled);
        Assert.False(truck.GetComponent<RCC_CarControllerV3>().enabled);
        Assert.Equal(0.01f, Time.timeScale);
    }

    [Fact]
    public void AGoldenTruckTakesNoDamageAndResetsFree()
    {
        ParkingLevel level = ParkingLevel.Build(5, 1);
        // Buying GoldenTruck before the level starts hides life icon 0 and shows icon 5 instead.
        Buy(GoldenTruck);
        Engine.Run(0.5f);
        Assert.False(Active(level.scene.livesParent, 0));
        Assert.True(Active(level.scene.livesParent, 5));

        // A wall hit costs no life and leaves the truck ready for the next hit. Resetting it to
        // the origin afterwards keeps all 5 lives.
        Hit(level.trucks[0], level.wall);
        Engine.Run(1);
        Assert.True(level.parking.readyForHit);
        level.trucks[0].position = new Vector3(3, 0, 9);
        level.scene.CheckReadyToReset();
        Assert.Equal(Vector3.zero, level.trucks[0].position);
        Assert.Equal(5, level.parking.nLife);
    }

    [Fact]
    public void APurchaseMadeOrSavedInTheMenuReachesTheLevel()
    {
        // Purchases are completed in the Home scene and must still be in effect when level 12 is
        // built afterwards.
        Engine.buildScenes = ParkingLevel.Scenes;
        SceneManager.LoadScene("Home");
        IAPManager iap = Store();
        Engine.Frame();
        iap.OnPurchaseCompleted(new UnityEngine.Purchasing.Product(GoldenTruck, "receipt"));
        iap.OnPurchaseCompleted(new UnityEngine.Purchasing.Product(Levels, "receipt"));
        ParkingLevel level = ParkingLevel.Build(12, 1);
        RewardedAds ad = Add<RewardedAds>("AdButton");
        Engine.Run(0.5f);
        Assert.True(level.parking.goldenTruck);
        Hit(level.trucks[0], level.wall);
        Engine.Run(1);
        Assert.Equal(5, level.parking.nLife);
        // With the golden truck, clicking the rewarded-ad button does not set extraTwoLives. With
        // the levels purchase, level 12's next button becomes interactable, unlike the unpaid case
        // above.
        ad.GetComponent<Button>().onClick.Invoke();
        Assert.False(level.scene.extraTwoLives);
        level.Park(0);
        Assert.True(level.scene.nextPanel.transform.GetChild(1).GetComponent<Button>().interactable);

        // Each pass starts from Engine.Reset. A golden truck flag saved through PrefCrypt before
        // Home loads reaches level 5, and without it goldenTruck stays false.
        foreach (bool saved in new[] { true, false })
        {
            Engine.Reset();
            if (saved) PrefCrypt.SetBool("BuyGoldenTruck", true);
            SceneManager.LoadScene("Home");
            Store();
            Engine.Frame();
            level = ParkingLevel.Build(5, 1);
            Engine.Frame();
            Assert.Equal(saved, level.parking.goldenTruck);
        }
    }

    [Fact]
    public void ResettingTheTruckCostsALifeUntilOneIsLeft()
    {
        ParkingLevel level = ParkingLevel.Build(5);
        Engine.Run(0.5f);
        level.trucks[0].position = new Vector3(3, 0, 9);
        level.trucks[1].position = new Vector3(8, 0, 2);
        level.scene.Paused();
        // Resetting from the pause menu moves only truck 0 back to the origin; truck 1 keeps (8,
        // 0, 2). The reset costs a life (5 to 4), closes the pause panel and restores normal time.
        level.scene.CheckReadyToReset();
        Assert.Equal(Vector3.zero, level.trucks[0].position);
        Assert.Equal(new Vector3(8, 0, 2), level.trucks[1].position);
        Assert.Equal(4, level.parking.nLife);
        Assert.False(level.scene.pausePanel.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // Three more resets take lives to 1. The fifth reset, at one life, costs nothing and opens
        // pause child 4 instead.
        for (int i = 0; i < 3; i++) level.scene.CheckReadyToReset();
        level.scene.CheckReadyToReset();
        Assert.Equal(1, level.parking.nLife);
        Assert.True(Active(level.scene.pausePanel.transform, 4));
        // With a CalleroThreeWheel on the truck, the refused reset shows pause child 5 in place of
        // child 4; Resume hides both.
        level.trucks[0].gameObject.AddComponent<CalleroThreeWheel>();
        level.scene.CheckReadyToReset();
        Assert.True(Active(level.scene.pausePanel.transform, 5));
        level.scene.Resume();
        Assert.False(Active(level.scene.pausePanel.transform, 4) || Active(level.scene.pausePanel.transform, 5));
    }

    [Fact]
    public void PauseAndTheWarningPanels()
    {
        ParkingLevel level = ParkingLevel.Build(5);
        MySceneManager s = level.scene;
        Engine.Run(0.5f);
        // Pausing slows time to 0.01 rather than 0 and pauses the AudioListener. After 1.1 s the
        // task-status Animator runs at the same 0.01.
        s.Paused();
        Assert.True(s.pausePanel.activeSelf && AudioListener.pause);
        Assert.Equal(0.01f, Time.timeScale);
        Engine.Run(1.1f);
        Assert.Equal(0.01f, s.taskStatus.GetComponent<Animator>().speed);

        // Each warning hides the main buttons and pause child 3. Its No button brings both back
        // and closes the warning.
        s.RestartSceneWarning();
        Assert.True(s.warningRestart.activeSelf);
        Assert.False(s.mainButtons.activeSelf || Active(s.pausePanel.transform, 3));
        s.RestartNo();
        Assert.True(s.mainButtons.activeSelf && Active(s.pausePanel.transform, 3));
        Assert.False(s.warningRestart.activeSelf);
        s.MenuWarning();
        Assert.True(s.warningMenu.activeSelf);
        Assert.False(s.mainButtons.activeSelf || Active(s.pausePanel.transform, 3));
        s.MenuNo();
        Assert.True(s.mainButtons.activeSelf && Active(s.pausePanel.transform, 3));
        Assert.False(s.warningMenu.activeSelf);

        // Resume undoes all of this and also hides taskStatus.
        s.Resume();
        Assert.False(s.pausePanel.activeSelf || AudioListener.pause || s.taskStatus.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, s.taskStatus.GetComponent<Animator>().speed);
    }

    [Fact]
    public void TheSceneButtonsLoadTheirScene()
    {
        // Each button is called on a freshly built level 5. RestartYes reloads build index 5, and
        // the reloaded scene holds no ParkingManager.
        ParkingLevel.Build(5).scene.RestartYes();
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(Object.FindObjectOfType<ParkingManager>());

        // NextScene goes through LoadingScene and stores the target index 6, one past level 5.
        ParkingLevel.Build(5).scene.NextScene();
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Assert.Equal(6, PlayerPrefs.GetInt("StoreSceneIndex"));

        // Menu and MenuYes also go through LoadingScene. MenuYes removes StoreSceneIndex, so the
        // default −1 comes back, and stores Home as the scene name instead.
        ParkingLevel.Build(5).scene.Menu();
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        ParkingLevel.Build(5).scene.MenuYes();
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Assert.Equal(-1, PlayerPrefs.GetInt("StoreSceneIndex", -1));
        Assert.Equal("Home", PlayerPrefs.GetString("StoreSceneName"));

        // RestartScene called while paused must reload Level7 and put Time.timeScale back to 1.
        ParkingLevel level = ParkingLevel.Build(7);
        Engine.Frame();
        level.scene.Paused();
        level.scene.RestartScene();
        Assert.Equal("Level7", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ThreeLivesCost30000CoinsAndThePanelsOpenAndClose()
    {
        ParkingLevel level = ParkingLevel.Build(5);
        MySceneManager s = level.scene;
        Engine.Run(0.5f);
        // ThreeLivesPanel swaps the end sub-panel for the confirm panel. With no coins, ThreeLives
        // shows notEnoughCoins and leaves lives at 5.
        s.ThreeLivesPanel();
        Assert.True(s.confirmPanel.activeSelf);
        Assert.False(s.endSubPanel.activeSelf);
        s.ThreeLives();
        Assert.True(s.notEnoughCoins.activeSelf);
        Assert.Equal(5, s.lives);
        s.CloseThreeLivesPanel();
        Assert.False(s.confirmPanel.activeSelf || s.notEnoughCoins.activeSelf);
        Assert.True(s.endSubPanel.activeSelf);

        // With 40000 coins, the price of 30000 is taken, leaving 10000 (also shown in
        // steerValueText). Lives become 3 and threeMoreLives is set.
        PlayerPrefs.SetInt("StoreTotalValue", 40000);
        s.ThreeLives();
        Assert.Equal(3, s.lives);
        Assert.Equal(10000, PlayerPrefs.GetInt("StoreTotalValue"));
        Assert.Equal("10000", s.steerValueText.text);
        Assert.True(s.threeMoreLives);

        // The buy and help panels follow the same swap: closing the buy panel restores
        // endSubPanel, and closing help shows taskStatus.
        s.BuyGoldeTruckPanel();
        Assert.True(s.buyPanel.activeSelf);
        Assert.False(s.endSubPanel.activeSelf);
        s.CloseBuyPanel();
        Assert.False(s.buyPanel.activeSelf);
        Assert.True(s.endSubPanel.activeSelf);
        s.CloseHelpPanel();
        Assert.False(s.helpPanel.activeSelf);
        Assert.True(s.taskStatus.activeSelf);
    }

    [Fact]
    public void AWatchedRewardedAdGivesTwoLives()
    {
        ParkingLevel level = ParkingLevel.Build(5);
        RewardedAds ad = Add<RewardedAds>("AdButton");
        // The button is made non-interactable first, so the check can show it being turned on
        // within 0.1 s.
        ad.GetComponent<Button>().interactable = false;
        Engine.Run(0.1f);
        Assert.True(ad.GetComponent<Button>().interactable);
        // A click counts as a watched ad here: lives becomes 2, extraTwoLives is set and life
        // icons 0 and 1 are shown.
        ad.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(2, level.scene.lives);
        Assert.True(level.scene.extraTwoLives);
        Assert.True(Active(level.scene.livesParent, 0) && Active(level.scene.livesParent, 1));
    }

    [Fact]
    public void TheInterstitialIsShownOnceTheAdServiceIsReadyAndAtALevelsEnd()
    {
        Add<NonRewardAds>("Interstitial").placementId = "video";
        Engine.Frame();
        // The first interstitial is shown within 0.3 s once the ad service is ready.
        var ad = (UnityEngine.Monetization.ShowAdPlacementContent)UnityEngine.Monetization.Monetization.GetPlacementContent("video");
        Assert.Equal(0, ad.timesShown);
        Engine.Run(0.3f);
        Assert.Equal(1, ad.timesShown);

        ParkingLevel level = ParkingLevel.Build(5, 1);
        // A second interstitial under the next panel shows once that panel opens at the level's
        // end, raising the count to 2.
        Add<NonRewardAds>("Interstitial", level.scene.nextPanel.transform).placementId = "video";
        Engine.Run(0.5f);
        level.Park(0);
        Engine.Run(1);
        Assert.Equal(2, ad.timesShown);
    }

    [Fact]
    public void TheExamplePrintsTheLevelsEndWithAndWithoutTheWallBump()
    {
        // Output from both runs is captured together and split on newlines, so the --no-bump run's
        // lines sit at the higher indices.
        var output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        Program.Main(new string[0]);
        Program.Main(new[] { "--no-bump" });
        // Standard output is restored before asserting, so later console writes do not land in the
        // StringWriter.
        System.Console.SetOut(new System.IO.StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        string[] shown = output.ToString().Split('\n');
        // With the bump, the run shows a 75 wall-hit penalty, a 425 total and two stars. Without
        // it, the penalty is 0 and the rating is three stars.
        Assert.Contains("Wall-hit penalty:  75", shown[3]);
        Assert.Contains("Total:             425", shown[5]);
        Assert.Contains("TwoStars", shown[8]);
        Assert.Contains("Wall-hit penalty:  0", shown[12]);
        Assert.Contains("ThreeStars", shown[17]);
    }
}
