/*
 * Exercises the smaller world behaviours one at a time by sending Unity messages such as
 * OnCollisionStay or OnTriggerExit straight to a component. Each fact then advances simulated time
 * and checks joints, masses, flags, spawned children or transforms. Send wraps the collider in a
 * Collision for collision messages and passes it bare for trigger messages, matching what each
 * message carries. Traffic and Player set up the traffic manager and a player truck for the two
 * traffic facts. Press holds a key over several frames before releasing it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests : LevelTest
{
    static void Send(Component to, string message, Collider other)
    {
        // The cast to object gives both branches of the conditional one type.
        to.gameObject.SendMessage(message, message.StartsWith("OnCollision") ? new Collision(other) : (object)other);
    }

    [Fact]
    public void ATruckHoldsItsLoadWhileDrivingAndLetsGoThreeSecondsAfterItLeaves()
    {
        GameObject truck = Make("Truck", null, typeof(Rigidbody), typeof(RCC_CarControllerV3), typeof(TruckJoint));
        Collider load = Make("Pallet", null, typeof(Rigidbody), typeof(ConfigurableJoint), typeof(BoxCollider)).GetComponent<Collider>();
        load.tag = "Home";
        ConfigurableJoint joint = load.GetComponent<ConfigurableJoint>();
        Engine.Frame();

        // While the truck touches its Home-tagged load, the load is made heavy (mass 100), its
        // joint limits y motion and it is connected to the truck body.
        Send(truck.transform, "OnCollisionStay", load);
        Assert.Equal(100, load.attachedRigidbody.mass);
        Assert.Equal(ConfigurableJointMotion.Limited, joint.yMotion);
        Assert.Equal(truck.GetComponent<Rigidbody>(), joint.connectedBody);
        Send(truck.transform, "OnCollisionExit", load);
        // Touching again 1 s after leaving cancels the release: 2.5 s later, 3.5 s after the first
        // exit, the load is still connected.
        Engine.Run(1);
        Send(truck.transform, "OnCollisionStay", load);
        Engine.Run(2.5f);
        Assert.Equal(truck.GetComponent<Rigidbody>(), joint.connectedBody);
        Send(truck.transform, "OnCollisionExit", load);
        // After an exit with no new contact, 3.1 s is enough: the joint disconnects, mass returns
        // to 5 and rotation is freed.
        Engine.Run(3.1f);
        Assert.Null(joint.connectedBody);
        Assert.Equal(5, load.attachedRigidbody.mass);
        Assert.Equal(ConfigurableJointMotion.Free, joint.angularXMotion);

        // After release, further contact, including while the truck cannot be controlled, leaves
        // the load at mass 5 with free motion.
        Send(truck.transform, "OnCollisionStay", load);
        truck.GetComponent<RCC_CarControllerV3>().canControl = false;
        Send(truck.transform, "OnCollisionStay", load);
        Assert.Equal(5, load.attachedRigidbody.mass);
        Assert.Equal(ConfigurableJointMotion.Free, joint.xMotion);
        // Bodies not tagged Home, such as an 800-mass trailer or a Ground collider, keep their
        // mass.
        Collider trailer = Make("Trailer", null, typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Collider>();
        trailer.attachedRigidbody.mass = 800;
        Send(truck.transform, "OnCollisionStay", trailer);
        Send(truck.transform, "OnCollisionStay", Tagged("Ground"));
        Assert.Equal(800, trailer.attachedRigidbody.mass);
    }

    [Fact]
    public void TheLiftStandDocksTheHandsFeelAndAStoppedVehicleIsLightened()
    {
        FixHydraulicLift lift = Add<FixHydraulicLift>("Lift");
        lift.mainBody = Add<Rigidbody>("Main");
        lift.freeStand = Make("Stand", null, typeof(Rigidbody), typeof(ConfigurableJoint)).GetComponent<Rigidbody>();
        Collider dock = Tagged("Dock");
        // Touching a Dock disconnects the free stand's joint and freezes it on z. Leaving
        // reconnects it to the main body and lifts all constraints.
        Send(lift, "OnCollisionEnter", dock);
        Assert.Null(lift.freeStand.GetComponent<ConfigurableJoint>().connectedBody);
        Assert.Equal(RigidbodyConstraints.FreezePositionZ, lift.freeStand.constraints);
        Send(lift, "OnCollisionExit", dock);
        Assert.Equal(lift.mainBody, lift.freeStand.GetComponent<ConfigurableJoint>().connectedBody);
        Assert.Equal(RigidbodyConstraints.None, lift.freeStand.constraints);

        CollisonCheck hands = Add<CollisonCheck>("Hands");
        Engine.Frame();
        // Hand flags start true. An l_Hand-tagged collider entering clears l_Hand alone, a Wall
        // collider clears none, and the exit sets l_Hand again.
        Send(hands, "OnCollisionEnter", Tagged("l_Hand"));
        Send(hands, "OnCollisionEnter", Tagged("Wall"));
        Assert.False(hands.l_Hand);
        Assert.True(hands.f_Hand && hands.b_Hand && hands.r_Hand);
        Send(hands, "OnCollisionExit", Tagged("l_Hand"));
        Assert.True(hands.l_Hand);

        ReduceMass mount = Add<ReduceMass>("Mount");
        GameObject vehicle = Make("Vehicle", null, typeof(Rigidbody), typeof(RCC_CarControllerV3));
        vehicle.GetComponent<RCC_CarControllerV3>().canControl = false;
        Collider body = Tagged("Vehicle", vehicle.transform);
        Make("Cab", vehicle.transform);
        Rigidbody fork = Add<Rigidbody>("Fork", vehicle.transform), bar = Add<Rigidbody>("Bar", vehicle.transform);
        // A stopped vehicle (canControl false) staying in the mount is lightened to 500, 10 and 10
        // across its body, Fork and Bar rigidbodies. Leaving sets them to 2000, 50 and 50.
        Send(mount, "OnTriggerStay", body);
        Assert.True(mount.mounted);
        Assert.Equal(new[] { 500f, 10, 10 }, new[] { vehicle.GetComponent<Rigidbody>().mass, fork.mass, bar.mass });
        Send(mount, "OnTriggerExit", body);
        Assert.False(mount.mounted);
        Assert.Equal(new[] { 2000f, 50, 50 }, new[] { vehicle.GetComponent<Rigidbody>().mass, fork.mass, bar.mass });
    }

    static void Press(KeyCode key)
    {
        // The key is held for 0.2 s of simulated time, then released and followed by one frame, so
        // it is seen both held and let go.
        Input.SetKey(key, true);
        Engine.Run(0.2f);
        Input.SetKey(key, false);
        Engine.Frame();
    }

    [Fact]
    public void OnePressOfVSwitchesToTheNextStoppedCarUnlessTheGateIsOpen()
    {
        ParkingLevel level = ParkingLevel.Build(5);
        VehicleManager manager = level.parking.transform.parent.gameObject.AddComponent<VehicleManager>();
        manager.parentSlider = Make("Sliders").transform;
        Make("Slider1", manager.parentSlider);
        Make("Slider2", manager.parentSlider).SetActive(false);
        manager.stopNotify = Make("StopNotify");
        manager.stopNotify.SetActive(false);
        RCC_CarControllerV3 first = level.trucks[0].GetComponent<RCC_CarControllerV3>(), second = level.trucks[1].GetComponent<RCC_CarControllerV3>();
        Engine.Run(0.1f);

        // V takes control from the stopped first truck at once and swaps slider 0 for slider 1.
        // Within 0.5 s the second truck drives, and the camera and shadow follow it.
        Press(KeyCode.V);
        Assert.False(first.canControl || Active(manager.parentSlider, 0));
        Assert.True(Active(manager.parentSlider, 1));
        Engine.Run(0.5f);
        Assert.True(second.canControl && second.engineRunning);
        Assert.Equal(level.trucks[1], level.camera.playerCar);
        Assert.Equal(level.trucks[1].gameObject, level.shadow.FollowTarget);

        // A second press returns control to the first truck.
        Press(KeyCode.V);
        Engine.Run(0.5f);
        Assert.True(first.canControl);
        Assert.Equal(level.trucks[0], level.camera.playerCar);

        // A moving active truck (speed 1 along z) is not switched away from; stopNotify shows and
        // is hidden again within 1.2 s.
        level.trucks[0].GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 1);
        Press(KeyCode.V);
        Assert.True(manager.stopNotify.activeSelf && first.canControl);
        Engine.Run(1.2f);
        Assert.False(manager.stopNotify.activeSelf);

        level.trucks[0].GetComponent<Rigidbody>().velocity = Vector3.zero;
        // With gateOpened set, the on-screen button does not switch either, even with the truck
        // stopped.
        manager.gateOpened = true;
        manager.SwitchVehicleButton();
        Assert.True(first.canControl);
    }

    [Fact]
    public void TheBarrierOpensWhileSomethingWaitsAndClosesAfterItCrosses()
    {
        VehicleManager manager = Add<VehicleManager>("VehicleManager");
        GameObject gate = Make("Gate", null, typeof(BoxCollider), typeof(BarryGateController));
        BarryGateController controller = gate.GetComponent<BarryGateController>();
        // The controller starts disabled, so the test can see it turned on when the barrier closes
        // and off again within 1.1 s.
        controller.enabled = false;
        controller.barryGate = Make("Barrier", null, typeof(Animator));
        AllowEntery entry = Add<AllowEntery>("Entry", gate.transform);
        StopExist exit = Add<StopExist>("Exit", gate.transform);
        Collider truck = Tagged("Vehicle");
        Engine.Frame();

        // A vehicle in the entry zone sets the barrier Animator's Open flag and the manager's
        // gateOpened.
        Send(entry, "OnTriggerStay", truck);
        Engine.Frame();
        Assert.True(controller.barryGate.GetComponent<Animator>().GetBool("Open") && manager.gateOpened);
        Send(exit, "OnTriggerStay", truck);
        Send(entry, "OnTriggerExit", truck);
        // While the vehicle is in the exit zone and has left the entry, the gate's own collider is
        // a trigger.
        Assert.True(gate.GetComponent<Collider>().isTrigger);
        // Leaving the exit zone closes the barrier and clears gateOpened.
        Send(exit, "OnTriggerExit", truck);
        Engine.Frame();
        Assert.False(controller.barryGate.GetComponent<Animator>().GetBool("Open") || manager.gateOpened);
        Assert.True(controller.enabled);
        Engine.Run(1.1f);
        Assert.False(controller.enabled);
    }

    static AIManager Traffic(int points, bool childCollider, Vector3 velocity)
    {
        AIManager ai = Add<AIManager>("AIManager");
        ai.spawnPonits = new Transform[points];
        // Point i stands at x = 10·i, z = 50, so a spawned car's x tells which point it used.
        for (int i = 0; i < points; i++) (ai.spawnPonits[i] = Make("Point" + i).transform).position = new Vector3(10 * i, 0, 50);
        GameObject car = Make("TrafficCar", null, typeof(Rigidbody), typeof(RCC_CarControllerV3), typeof(RCC_AICarController));
        Tagged("AI", car.transform);
        // The template car is put far off at x = 1000 and given the velocity passed in. Spawn
        // delay and radius are both 1.
        car.transform.position = new Vector3(1000, 0, 0);
        car.GetComponent<Rigidbody>().velocity = velocity;
        ai.AIVehicles = new[] { car };
        ai.spawnDelay = ai.spawnRadius = 1;
        ai.childCollider = childCollider;
        return ai;
    }

    static Collider Player()
    {
        // The player is a Vehicle-tagged collider under a Truck object carrying an
        // RCC_CarControllerV3.
        return Tagged("Vehicle", Make("Truck", null, typeof(RCC_CarControllerV3)).transform);
    }

    [Fact]
    public void TrafficSpawnsInThePlayersZoneOnlyOnFreePointsAndJamsAtFour()
    {
        AIManager ai = Traffic(8, true, new Vector3(0, 0, 5));
        Transform zones = Make("Zones").transform;
        AITrigger zone = null;
        for (int i = 0; i < 3; i++) zone = Add<AITrigger>("Zone" + i, zones);
        Collider player = Player();
        Engine.Frame();
        // With eight points and childCollider set, entering the last of three zone triggers starts
        // spawning, though spawnAI is still false 0.9 s in. After 6 s more, exactly two cars stand
        // at x = 20 and 30, points 2 and 3.
        Send(zone, "OnTriggerEnter", player);
        Engine.Run(0.9f);
        Assert.False(ai.spawnAI);
        Engine.Run(6);
        Assert.Equal(2, ai.transform.childCount);
        Assert.Equal(new[] { 20f, 30 }, new[] { ai.transform.GetChild(0).position.x, ai.transform.GetChild(1).position.x }.OrderBy(x => x));
        // Leaving the zone leaves spawnAI false.
        Send(zone, "OnTriggerExit", player);
        Assert.False(ai.spawnAI);

        SceneManager.LoadScene("Traffic");
        // Without childCollider the manager's own trigger is used. With 6 points and 10 s of
        // spawning, the count stops at 4.
        ai = Traffic(6, false, new Vector3(0, 0, 5));
        player = Player();
        Engine.Frame();
        Send(ai, "OnTriggerEnter", player);
        Engine.Run(10);
        Assert.Equal(4, ai.transform.childCount);
    }

    [Fact]
    public void StuckTrafficIsClearedAndTheDestroyTriggerRemovesTrafficCars()
    {
        // One point and a car that never moves: the car spawned by 1.1 s is gone by 1.8 s, and
        // another has spawned by 2.15 s.
        AIManager ai = Traffic(1, false, Vector3.zero);
        Engine.Frame();
        Send(ai, "OnTriggerEnter", Player());
        Engine.Run(1.1f);
        Assert.Equal(1, ai.transform.childCount);
        Engine.Run(0.7f);
        Assert.Equal(0, ai.transform.childCount);
        Engine.Run(0.35f);
        Transform car = ai.transform.GetChild(0);
        // After that car hits a Wall it is not cleared: 1.5 s later the same car is still the
        // first child.
        Send(car, "OnCollisionEnter", Tagged("Wall"));
        Engine.Run(1.5f);
        Assert.Equal(car, ai.transform.GetChild(0));

        DestroyTrigger end = Add<DestroyTrigger>("RoadEnd");
        // The road-end trigger removes the whole traffic car, by the next frame, when the car's
        // child collider enters.
        Send(end, "OnTriggerEnter", car.GetChild(0).GetComponent<Collider>());
        Engine.Frame();
        Assert.False(car);
    }

    [Fact]
    public void SavedPurchasesUnlockTheLevelsAndTheGoldenTruckAtStart()
    {
        IAPManager iap = Store();
        Engine.Frame();
        // With nothing saved, lock panel 1 shows, both buy buttons work and StoreValues on
        // IAPVALUE has unlockLevels false.
        Assert.True(iap.lockpanels[1].gameObject.activeSelf && iap.buyButtons[0].interactable && iap.buyButtons[1].interactable);
        Assert.False(GameObject.Find("IAPVALUE").GetComponent<StoreValues>().unlockLevels);

        SceneManager.LoadScene("Home");
        // Flags saved through PrefCrypt before the store starts hide both lock panels, disable
        // both buy buttons and set unlockLevels and goldenLive.
        PrefCrypt.SetBool("BuyLevels", true);
        PrefCrypt.SetBool("BuyGoldenTruck", true);
        iap = Store();
        Engine.Frame();
        Assert.False(iap.lockpanels[0].gameObject.activeSelf || iap.lockpanels[1].gameObject.activeSelf);
        Assert.False(iap.buyButtons[0].interactable || iap.buyButtons[1].interactable);
        StoreValues bought = GameObject.Find("IAPVALUE").GetComponent<StoreValues>();
        Assert.True(bought.unlockLevels && bought.goldenLive);
    }

    [Fact]
    public void OnlyAPaidKnownProductUnlocksAndTheSavedFlagCannotBeWrittenPlain()
    {
        IAPManager iap = Store();
        Engine.Frame();
        // A Levels product with no receipt, an unknown product id and a null product each leave
        // levels locked and nothing saved. Only the Levels product with a receipt unlocks, and it
        // does not set the golden truck flag.
        iap.OnPurchaseCompleted(new Product(Levels));
        iap.OnPurchaseCompleted(new Product("another.product", "receipt"));
        iap.OnPurchaseCompleted(null);
        Assert.True(iap.lockpanels[0].gameObject.activeSelf && iap.buyButtons[0].interactable);
        Assert.False(PrefCrypt.GetBool("BuyLevels"));
        iap.OnPurchaseCompleted(new Product(Levels, "receipt"));
        Assert.False(iap.lockpanels[0].gameObject.activeSelf || iap.buyButtons[0].interactable);
        Assert.True(PrefCrypt.GetBool("BuyLevels") && GameObject.Find("IAPVALUE").GetComponent<StoreValues>().unlockLevels);
        Assert.False(PrefCrypt.GetBool("BuyGoldenTruck"));

        // PrefCrypt does not accept a plain "True" written straight to PlayerPrefs, nor a value
        // copied from the BuyLevels key, so a stored value is tied to its own key. SetBool false
        // clears the flag again.
        PlayerPrefs.SetString("BuyGoldenTruck", "True");
        Assert.False(PrefCrypt.GetBool("BuyGoldenTruck"));
        PlayerPrefs.SetString("BuyGoldenTruck", PlayerPrefs.GetString("BuyLevels"));
        Assert.False(PrefCrypt.GetBool("BuyGoldenTruck"));
        PrefCrypt.SetBool("BuyLevels", false);
        Assert.False(PrefCrypt.GetBool("BuyLevels"));

        // Holding Escape for a frame quits the application, seen through Application.quitting.
        bool quit = false;
        Application.quitting += () => quit = true;
        Input.SetKey(KeyCode.Escape, true);
        Engine.Frame();
        Assert.True(quit);
    }

    [Fact]
    public void TheOrbitCameraTurnsAndZoomsFromWhereItStandsOnlyWhileHeld()
    {
        IgnoreUI pad = Add<IgnoreUI>("TouchPad");
        NewOrbitCamera orbit = Add<NewOrbitCamera>("Camera");
        orbit.target = Make("Target").transform;
        orbit.transform.rotation = Quaternion.Euler(20, 40, 0);
        Engine.Frame();
        // A touch drag before any pointer-down on the pad leaves the yaw at 40, so the camera
        // turns only while the pad is held.
        Input.SetTouches(new Touch { deltaPosition = new Vector2(100, 0), phase = TouchPhase.Moved });
        Engine.Frame();
        Assert.Equal(40, orbit.transform.eulerAngles.y, 2);

        // After pointer-down, the same drag turns the yaw to between 40.05 and 41, starting from
        // where the camera stood. Pitch stays at 20 and the camera stays 5 from the origin.
        pad.gameObject.SendMessage("OnPointerDown", new UnityEngine.EventSystems.PointerEventData());
        Engine.Frame();
        Assert.InRange(orbit.transform.eulerAngles.y, 40.05f, 41);
        Assert.Equal(20, orbit.transform.eulerAngles.x, 1);
        Assert.Equal(5, orbit.transform.position.magnitude, 3);

        // Two touches 300 apart, each moving 50 away from the other, zoom in: over 0.5 s the
        // distance drops from 5 to between 0.6 and 4.9.
        Input.SetTouches(new Touch { position = new Vector2(0, 0), deltaPosition = new Vector2(-50, 0) },
            new Touch { position = new Vector2(300, 0), deltaPosition = new Vector2(50, 0) });
        Engine.Run(0.5f);
        Assert.InRange(orbit.transform.position.magnitude, 0.6f, 4.9f);
    }

    [Fact]
    public void TheGridSizesItsCellsToFillItsRect()
    {
        AutoGridLayout grid = new GameObject("Grid", typeof(RectTransform), typeof(AutoGridLayout)).GetComponent<AutoGridLayout>();
        ((RectTransform)grid.transform).rect = new Rect(0, 0, 320, 100);
        grid.padding = new RectOffset { left = 5, right = 5, top = 10, bottom = 0 };
        grid.spacing = new Vector2(10, 5);
        for (int i = 0; i < 7; i++) Make("Cell" + i, grid.transform);
        // Set writes the grid's fields by name. With 3 columns, 7 cells need 3 rows: width (320 −
        // 10 − 2·10) / 3 = 96.67 and height (100 − 10 − 2·5) / 3 = 26.67.
        Set(grid, "m_IsColumn", true);
        Set(grid, "m_Column", 3);
        Engine.Frame();
        // The vectors are compared as strings because Vector2.ToString rounds, which absorbs float
        // error from the division.
        Assert.Equal(new Vector2(96.666664f, 26.666666f).ToString(), grid.cellSize.ToString());

        // With 2 rows, 7 cells need 4 columns: width (320 − 10 − 3·10) / 4 = 70 and height (100 −
        // 10 − 5) / 2 = 42.5.
        Set(grid, "m_IsColumn", false);
        Set(grid, "m_Row", 2);
        Engine.Frame();
        Assert.Equal(new Vector2(70, 42.5f).ToString(), grid.cellSize.ToString());
    }

    [Fact]
    public void TheLevelMenuShowsTheStarsTheLevelSaved()
    {
        // Parking level 5 saves three stars under Level5. Back in Home, button Level5 gets star03,
        // and button Level6, with no saved stars, keeps no sprite.
        ParkingLevel level = ParkingLevel.Build(5, 1);
        Engine.Run(0.5f);
        level.Park(0);

        SceneManager.LoadScene("Home");
        LevelMenu menu = Add<LevelMenu>("LevelMenu");
        menu.star01 = new Sprite();
        menu.star02 = new Sprite();
        menu.star03 = new Sprite();
        Image[] stars = new Image[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject button = Make("Level" + (5 + i), menu.transform);
            Make("Lock", button.transform);
            stars[i] = Add<Image>("Stars", button.transform);
            button.AddComponent<StarRatingLabour>();
        }
        Engine.Frame();
        Assert.Equal(menu.star03, stars[0].sprite);
        Assert.Null(stars[1].sprite);
    }

    [Fact]
    public void MusicPlaysARandomTrackAndTheNextWhenItEndsUnlessMuted()
    {
        MusicManager music = Add<MusicManager>("Music");
        // Two 2 s clips: one of them starts on the first frame. Marking it finished makes another
        // track start within the next 2 s.
        music.musics = new[] { new AudioClip { length = 2 }, new AudioClip { length = 2 } };
        AudioSource player = music.gameObject.AddComponent<AudioSource>();
        Engine.Frame();
        Assert.True(player.isPlaying);
        Assert.Contains(player.clip, music.musics);
        player.isPlaying = false;
        Engine.Run(2);
        Assert.True(player.isPlaying);

        SceneManager.LoadScene("Home");
        // With Mute saved as 1, a new MusicManager plays nothing for 3 s.
        PlayerPrefs.SetInt("Mute", 1);
        player = Make("Music", null, typeof(AudioSource), typeof(MusicManager)).GetComponent<AudioSource>();
        Engine.Run(3);
        Assert.False(player.isPlaying);
    }

    [Fact]
    public void TheArrowHidesWhileAnythingButAWallOverlapsIt()
    {
        ArrowIndicator arrow = Make("Arrow", null, typeof(MeshRenderer), typeof(ArrowIndicator)).GetComponent<ArrowIndicator>();
        // Wall overlaps are ignored. Any other overlap, here a Vehicle, hides the renderer until
        // that collider leaves, and a Wall leaving does not show it again.
        Send(arrow, "OnTriggerStay", Tagged("Wall"));
        Assert.True(arrow.GetComponent<MeshRenderer>().enabled);
        Send(arrow, "OnTriggerStay", Tagged("Vehicle"));
        Assert.False(arrow.GetComponent<MeshRenderer>().enabled);
        Send(arrow, "OnTriggerExit", Tagged("Wall"));
        Assert.False(arrow.GetComponent<MeshRenderer>().enabled);
        Send(arrow, "OnTriggerExit", Tagged("Vehicle"));
        Assert.True(arrow.GetComponent<MeshRenderer>().enabled);
    }
}
