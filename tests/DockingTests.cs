/*
 * Checks how loads dock in a parking level: markers change colour and visibility, carriers accept
 * only their matching tray and score coins, containers and semi trays join their carrier or
 * trailer, a two-girder bridge scores, and a hydraulic limit stops the main lift. Each test builds
 * objects with the LevelTest helpers, sends Unity messages such as OnTriggerStay or
 * OnCollisionEnter straight to the receiving object, advances time with Engine.Frame or
 * Engine.Run, then asserts on fields, renderers, joints, audio and UI. Tray, Marker and Carrier
 * give every carrier a fresh marker whose two docking flags start true, so a hit counts unless a
 * test clears them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DockingTests : LevelTest
{
    /// <summary>
    /// Builds a load with the body, audio, collider and joint that carriers act on. It is named and
    /// tagged with the given tag, which is how a carrier tells a matching tray from a wrong one.
    /// </summary>
    static Collider Tray(string tag)
    {
        Collider tray = Make(tag, null, typeof(Rigidbody), typeof(AudioSource), typeof(BoxCollider), typeof(ConfigurableJoint)).GetComponent<Collider>();
        tray.tag = tag;
        // Four children Part0 to Part3, so a test can check that child 3 is hidden after docking.
        for (int i = 0; i < 4; i++) Make("Part" + i, tray.transform);
        return tray;
    }

    static GameObject Marker()
    {
        GameObject marker = Make("Marker", null, typeof(Docking), typeof(LoadInContainer), typeof(MeshRenderer));
        // The chained assignment sets both Docking.dock and LoadInContainer.dock to true.
        marker.GetComponent<Docking>().dock = marker.GetComponent<LoadInContainer>().dock = true;
        return marker;
    }

    static Component Carrier<T>(string flag, Transform parent = null) where T : Component
    {
        // Named after its type. Set reaches the private "docking" field by reflection and gives it
        // a new marker. A null flag leaves every bool flag at its default; otherwise the named
        // field is set to true.
        T carrier = Add<T>(typeof(T).Name, parent);
        Set(carrier, "docking", Marker());
        if (flag != null) Set(carrier, flag, true);
        return carrier;
    }

    [Fact]
    public void MarkersTurnRedWhileALoadOverlapsAndShowOnlyWhileParked()
    {
        GameObject marker = Marker();
        // Parents the marker under a truck, whose canControl decides later whether the marker is
        // shown.
        marker.transform.SetParent(Add<RCC_CarControllerV3>("Truck").transform);
        Docking docking = marker.GetComponent<Docking>();
        LoadInContainer load = marker.GetComponent<LoadInContainer>();
        // Distinct material names let the renderer's material show which colour was applied last.
        docking.mat_red = load.mat_red = new Material { name = "Red" };
        docking.mat_green = load.mat_green = new Material { name = "Green" };
        Collider pack = Tagged("Pack"), area = Tagged("Area"), barrel = Tagged("Barrel");

        // A Pack staying in the trigger clears only Docking.dock, and leaving restores it.
        marker.SendMessage("OnTriggerStay", pack);
        Assert.False(docking.dock);
        Assert.True(load.dock);
        marker.SendMessage("OnTriggerExit", pack);
        Assert.True(docking.dock);
        // Once packInsideTheContainer is set, a Pack no longer blocks docking, but an Area still
        // does.
        docking.packInsideTheContainer = true;
        marker.SendMessage("OnTriggerStay", pack);
        Assert.True(docking.dock);
        marker.SendMessage("OnTriggerStay", area);
        Assert.False(docking.dock);
        // A Barrel is what clears LoadInContainer.dock and turns the marker red. Leaving turns it
        // green again.
        marker.SendMessage("OnTriggerStay", barrel);
        Assert.False(load.dock);
        Assert.Equal("Red", marker.GetComponent<Renderer>().material.name);
        marker.SendMessage("OnTriggerExit", barrel);
        Assert.True(load.dock);
        Assert.Equal("Green", marker.GetComponent<Renderer>().material.name);

        // The marker stays hidden while the truck can be driven and shows once canControl is
        // false.
        Engine.Frame();
        Assert.False(marker.GetComponent<MeshRenderer>().enabled);
        marker.transform.parent.GetComponent<RCC_CarControllerV3>().canControl = false;
        Engine.Frame();
        Assert.True(marker.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void ADockedLoadScoresOnceAndTheWrongTrayIsRefused()
    {
        ParkingLevel level = ParkingLevel.Build(5, 1);
        // Spot 0 starts inactive, so seeing it active again marks the level as complete.
        level.spots[0].gameObject.SetActive(false);
        // One coin is enough to finish this level.
        level.parking.numCoin = 1;
        var car = (CarDocked)Carrier<CarDocked>(null);
        var pack = (PackDocked)Carrier<PackDocked>(null);
        car.notACar = Make("NotACar");
        pack.notAPack = Make("NotAPack");
        Engine.Run(0.1f);

        // The trays are crossed: the car gets a PackTray and the pack gets a CarTray. Both
        // warnings appear, and both are hidden again after 1.3 seconds.
        Hit(car, Tray("PackTray"));
        Hit(pack, Tray("CarTray"));
        Assert.True(car.notACar.activeSelf && pack.notAPack.activeSelf);
        Engine.Run(1.3f);
        Assert.False(car.notACar.activeSelf || pack.notAPack.activeSelf);

        Collider tray = Tray("CarTray");
        Hit(car, tray);
        // A second hit with the same tray must not score again, so collectedCoin stays 1.
        Hit(car, tray);
        Assert.True(tray.GetComponent<Rigidbody>().isKinematic && tray.GetComponent<AudioSource>().isPlaying);
        Assert.False(tray.transform.GetChild(3).gameObject.activeSelf || car.docking.activeSelf);
        Assert.Equal(1, level.parking.collectedCoin);
        Assert.Equal("1", level.scene.collectedCoinText.text);
        Assert.True(level.scene.taskStatus.transform.GetChild(0).GetComponent<Toggle>().isOn);
        Assert.True(level.spots[0].gameObject.activeSelf);
    }

    [Theory]
    [InlineData("CarTray")]
    [InlineData("PackTray")]
    [InlineData("SemiTray")]
    [InlineData("Container")]
    [InlineData("LoadedSemiTray")]
    public void EachLevelCompletesItsSharedTaskOnItsOwnLastLoad(string load)
    {
        // Builds two levels in one test without resetting the engine between them. The second
        // level must still complete on its own last load.
        for (int level = 0; level < 2; level++)
        {
            ParkingLevel parking = ParkingLevel.Build(5, 1);
            parking.spots[0].gameObject.SetActive(false);
            TrailerCollision trailer = Make("Trailer", null, typeof(Rigidbody), typeof(TrailerCollision)).GetComponent<TrailerCollision>();
            trailer.highLightObj = Make("Highlight");
            trailer.highLightObj.SetActive(false);
            // Container and LoadedSemiTray dock three loads and the others two. numCoin matches
            // the load count, except Container, which needs one coin, so SemiTray gives 2 loads
            // and 2 coins, while Container gives 3 loads and 1 coin.
            int loads = load == "Container" || load == "LoadedSemiTray" ? 3 : 2;
            parking.parking.numCoin = load == "Container" ? 1 : loads;
            var carriers = new Component[loads];
            // Each kind of carrier gets its own "more to load" flag. LoadedSemiTray carriers get
            // no flag and sit under the trailer.
            for (int i = 0; i < loads; i++)
                carriers[i] = load == "CarTray" ? Carrier<CarDocked>("loadMore")
                    : load == "PackTray" ? Carrier<PackDocked>("moreToLoadPack")
                    : load == "SemiTray" ? Carrier<SemiPackDocked>("moreToLoad")
                    : load == "Container" ? Carrier<ContainerDocked>("moreToLoad")
                    : Carrier<LoadedInContainer>(null, trailer.transform);
            if (load == "LoadedSemiTray") Set(carriers[loads - 1], "extraDock", true);
            Engine.Run(0.1f);
            for (int i = 0; i < loads; i++)
            {
                // "LoadedSemiTray" with "Loaded" removed is "SemiTray", so those carriers receive
                // SemiTray trays.
                Hit(carriers[i], Tray(load.Replace("Loaded", "")));
                bool done = load == "LoadedSemiTray" ? trailer.highLightObj.activeSelf : parking.spots[0].gameObject.activeSelf;
                // Completion must appear exactly from load index 1 for LoadedSemiTray, seen as the
                // trailer highlight, and otherwise from the last index. With three containers the
                // spot stays off after loads 0 and 1 and turns on at load 2.
                Assert.Equal(i >= (load == "LoadedSemiTray" ? 1 : loads - 1), done);
            }
            Assert.True(parking.spots[0].gameObject.activeSelf);
        }
    }

    [Fact]
    public void ContainersLockToTheirCarrierAndSemiTraysJoinTheTrailer()
    {
        ParkingLevel level = ParkingLevel.Build(5, 1);
        level.parking.numCoin = 2;
        GameObject carrier = Make("Carrier", null, typeof(Rigidbody));
        // The container carrier is a child of a rigidbody, which should become the container
        // joint's connected body.
        var onCarrier = (ContainerDocked)Carrier<ContainerDocked>("loadOn", carrier.transform);
        var trailer = Make("Trailer", null, typeof(Rigidbody), typeof(TrailerCollision)).GetComponent<TrailerCollision>();
        var semi = (LoadedInContainer)Carrier<LoadedInContainer>(null, trailer.transform);
        trailer.highLightObj = Make("Highlight");
        trailer.highLightObj.SetActive(false);
        Engine.Run(0.1f);

        Collider container = Tray("Container");
        // While the marker is undocked, a hit leaves the joint unconnected.
        onCarrier.docking.GetComponent<Docking>().dock = false;
        Hit(onCarrier, container);
        Assert.Null(container.GetComponent<ConfigurableJoint>().connectedBody);
        onCarrier.docking.GetComponent<Docking>().dock = true;
        // After re-docking, OnCollisionStay rather than Enter is enough to lock the container: the
        // joint connects to the carrier body with angular Z locked, the mass becomes 100, the
        // container is reparented under the carrier, and its body stays non-kinematic.
        onCarrier.gameObject.SendMessage("OnCollisionStay", new Collision(container));
        ConfigurableJoint joint = container.GetComponent<ConfigurableJoint>();
        Assert.Equal(carrier.GetComponent<Rigidbody>(), joint.connectedBody);
        Assert.Equal(ConfigurableJointMotion.Locked, joint.angularZMotion);
        Assert.Equal(100, container.GetComponent<Rigidbody>().mass);
        Assert.Equal(carrier.transform, container.transform.parent);
        Assert.False(container.GetComponent<Rigidbody>().isKinematic);

        Collider tray = Tray("SemiTray");
        // A semi tray is fixed to the trailer's body and plays its sound. Its coin together with
        // the container's makes 2.
        Hit(semi, tray);
        Assert.Equal(trailer.GetComponent<Rigidbody>(), tray.GetComponent<FixedJoint>().connectedBody);
        Assert.True(tray.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(2, level.parking.collectedCoin);
        Assert.True(trailer.highLightObj.activeSelf);
    }

    [Fact]
    public void ABridgeScoresOnceWhenBothGirdersTouchAContainer()
    {
        ParkingLevel level = ParkingLevel.Build(5, 1);
        // Two coins are needed, so a single bridge scores without completing the level.
        level.parking.numCoin = 2;
        GirderCheck check = Add<GirderCheck>("Girders");
        LeftGirder left = Add<LeftGirder>("Left", check.transform);
        RightGirder right = Add<RightGirder>("Right", check.transform);
        check.bridge = Make("Bridge", null, typeof(AudioSource));
        Make("Deck", check.bridge.transform);
        // Ghost is child 1 and is expected to be hidden once the bridge scores.
        Make("Ghost", check.bridge.transform);
        Collider container = Tagged("Container");
        Engine.Frame();

        // The left girder alone scores nothing.
        left.gameObject.SendMessage("OnTriggerEnter", container);
        Engine.Frame();
        Assert.Equal(0, level.parking.collectedCoin);
        right.gameObject.SendMessage("OnTriggerEnter", container);
        Engine.Run(0.2f);
        // The right girder leaving and re-entering while the left is still in must not score a
        // second coin.
        right.gameObject.SendMessage("OnTriggerExit", container);
        right.gameObject.SendMessage("OnTriggerEnter", container);
        Engine.Run(0.2f);
        Assert.Equal(1, level.parking.collectedCoin);
        Assert.Equal("1", level.scene.collectedCoinText.text);
        Assert.True(check.bridge.GetComponent<AudioSource>().isPlaying);
        Assert.False(check.bridge.transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void TheMainHydraulicStopsOverAContainerOrTheTrailerUntilItLeaves()
    {
        HydraulicLimit main = Add<HydraulicLimit>("Main");
        Docking docking = Marker().GetComponent<Docking>();
        // The marker starts undocked. Later the test docks it to show the rod hit then stops
        // blocking.
        docking.dock = false;
        Slider rod = Make("RodSlider", null, typeof(Slider), typeof(SpriteTouchPanelV)).GetComponent<Slider>();
        GameObject truck = Make("Truck", null, typeof(RCC_CarControllerV3));
        truck.GetComponent<RCC_CarControllerV3>().canControl = false;
        TrailerCollision trailer = Add<TrailerCollision>("Trailer");
        trailer.rodMove = rod.GetComponent<SpriteTouchPanelV>();
        MountContainer mount = Add<MountContainer>("Mount");
        mount.gameObject.AddComponent<MeshRenderer>();
        StartEngine start = Add<StartEngine>("Hook", truck.transform);
        Collider container = Tagged("Container"), area = Tagged("Area"), hook = Tagged("Rod");
        Engine.Frame();

        // A container hit stops the main lift until the container leaves.
        Hit(main, container);
        Assert.False(main.mainDown);
        main.gameObject.SendMessage("OnCollisionExit", new Collision(container));
        Assert.True(main.mainDown);
        // An Area staying in the mount's trigger also stops the lift and clears releaseContainer.
        // Leaving sets both back to true.
        mount.gameObject.SendMessage("OnTriggerStay", area);
        Assert.False(main.mainDown || trailer.releaseContainer);
        mount.gameObject.SendMessage("OnTriggerExit", area);
        Assert.True(main.mainDown && trailer.releaseContainer);

        // With the rod slider held down, a Rod hit on the trailer stops the main lift until the
        // rod leaves.
        Hold(rod, -0.5f);
        Hit(trailer, hook);
        Assert.False(main.mainDown);
        trailer.gameObject.SendMessage("OnCollisionExit", new Collision(hook));
        Assert.True(main.mainDown);
        // Once the marker is docked, the same Rod hit leaves mainDown true.
        docking.dock = true;
        Hit(trailer, hook);
        Assert.True(main.mainDown);

        // The rod leaving StartEngine's trigger does not return control while the trailer is
        // unparented. It does once the trailer is a child of the truck and a frame has passed.
        start.gameObject.SendMessage("OnTriggerExit", hook);
        Assert.False(truck.GetComponent<RCC_CarControllerV3>().canControl);
        trailer.transform.SetParent(truck.transform);
        Engine.Frame();
        start.gameObject.SendMessage("OnTriggerExit", hook);
        Assert.True(truck.GetComponent<RCC_CarControllerV3>().canControl);
    }
}
