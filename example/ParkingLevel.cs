using System;
using System.Linq;
using taecg.tools.mobileFastShadow;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the part of a parking level's scene: builds its objects in code, wired as the scene wires
/// them, and drives a truck onto its spot as a player would. Unity would load these from the scene.
/// </summary>
public class ParkingLevel
{
    public static readonly string[] Scenes = new[] { "Home" }
        .Concat(Enumerable.Range(1, 20).Select(i => "Level" + i)).Concat(new[] { "LoadingScene" }).ToArray();

    public StoreValues store;
    public ParkingManager parking;
    public MySceneManager scene;
    public Transform[] spots, trucks;
    public Collider wall;
    public Image stars;
    public RCC_Camera camera;
    public MobileFastShadow shadow;

    /// <summary>Loads the level's scene and builds it with a truck and a spot for each of them.</summary>
    public static ParkingLevel Build(int buildIndex, int vehicles = 2)
    {
        Engine.buildScenes = Scenes;
        SceneManager.LoadScene(buildIndex);
        var level = new ParkingLevel();
        level.store = Make("IAPVALUE", null, typeof(StoreValues)).GetComponent<StoreValues>();
        level.camera = Make("Camera", null, typeof(RCC_Camera)).GetComponent<RCC_Camera>();
        level.shadow = Make("Shadow", null, typeof(MobileFastShadow)).GetComponent<MobileFastShadow>();
        level.wall = Make("Wall", null, typeof(BoxCollider)).GetComponent<Collider>();
        level.wall.tag = "Wall";

        GameObject root = Make("Level", null);
        level.parking = Make("ParkingManager", root.transform, typeof(ParkingManager), typeof(AudioSource), typeof(AudioSource)).GetComponent<ParkingManager>();
        level.parking.mat_Orange = new Material { name = "Orange" };
        level.parking.mat_Green = new Material { name = "Green" };
        level.parking.cameraObj = level.camera.transform;
        level.spots = new Transform[vehicles];
        level.trucks = new Transform[vehicles];
        for (int i = 0; i < vehicles; i++)
        {
            level.spots[i] = Make("Spot" + (i + 1), level.parking.transform, typeof(MeshRenderer), typeof(BoxCollider), typeof(ChildTrigger)).transform;
            level.spots[i].GetComponent<Collider>().isTrigger = true;
            level.spots[i].position = new Vector3(10 * i, 0, 20);
            level.spots[i].gameObject.SetActive(i == 0);
            level.trucks[i] = MakeTruck("Truck" + (i + 1), new Vector3(10 * i, 0, 0), i == 0);
        }
        level.parking.vehicles = level.trucks;

        level.scene = Make("MySceneManager", null, typeof(MySceneManager)).GetComponent<MySceneManager>();
        MySceneManager s = level.scene;
        s.nextPanel = Panel("NextPanel", 2, false, typeof(Button));
        s.pausePanel = Panel("PausePanel", 6, false);
        s.pausePanel.transform.GetChild(4).gameObject.SetActive(false);
        s.pausePanel.transform.GetChild(5).gameObject.SetActive(false);
        s.endPanel = Panel("EndPanel", 2, false);
        s.endPanel.AddComponent<Animator>().enabled = false;
        Transform endMenu = s.endPanel.transform.GetChild(1);
        for (int i = 0; i < 5; i++) Make("EndButton" + i, endMenu).SetActive(i != 4);
        s.mainButtons = Panel("MainButtons", 0, true);
        s.warningMenu = Panel("WarningMenu", 0, false);
        s.warningRestart = Panel("WarningRestart", 0, false);
        s.confirmPanel = Panel("ConfirmPanel", 0, false);
        s.buyPanel = Panel("BuyPanel", 0, false);
        s.endSubPanel = Panel("EndSubPanel", 0, true);
        s.notEnoughCoins = Panel("NotEnoughCoins", 0, false);
        s.helpPanel = Panel("HelpPanel", 0, true);
        s.taskStatus = Panel("TaskStatus", 4, true, typeof(Toggle));
        s.taskStatus.AddComponent<Animator>();
        s.livesParent = Panel("Lives", 6, true).transform;
        s.livesParent.GetChild(5).gameObject.SetActive(false);
        s.objectiveRewardText = Label("ObjectiveReward");
        s.coinsText = Label("Coins");
        s.coinRewardText = Label("CoinReward");
        s.carDamagePenaltyText = Label("WallPenalty");
        s.trafficDamagePenaltyText = Label("TrafficPenalty");
        s.totalRewardText = Label("TotalReward");
        s.numLevelCompleteText = Label("LevelNumber");
        s.collectedCoinText = Label("CollectedCoins");
        s.numCoinText = Label("NumCoins");
        s.steerValueText = Label("Balance");
        s.starSprites = new[] { new Sprite { name = "OneStar" }, new Sprite { name = "TwoStars" }, new Sprite { name = "ThreeStars" } };
        level.stars = Make("Stars", null, typeof(Image)).GetComponent<Image>();
        return level;
    }

    static Transform MakeTruck(string name, Vector3 position, bool playerControls)
    {
        GameObject truck = Make(name, null, typeof(Rigidbody), typeof(RCC_CarControllerV3), typeof(RCC_CameraConfig));
        Make("Body", truck.transform, typeof(BoxCollider)).tag = "Vehicle";
        truck.transform.position = position;
        truck.GetComponent<RCC_CarControllerV3>().canControl = playerControls;
        return truck.transform;
    }

    /// <summary>Drives the truck onto its spot in a second, the spot's trigger reporting it once it is close, and stops it there.</summary>
    public void Park(int vehicle)
    {
        Transform truck = trucks[vehicle], spot = spots[vehicle];
        Rigidbody body = truck.GetComponent<Rigidbody>();
        Vector3 step = (spot.position - truck.position) * Engine.frameTime;
        for (int frame = 0; frame < 60; frame++)
        {
            body.velocity = frame < 50 ? step * (1 / Engine.frameTime) : Vector3.zero;
            truck.position = truck.position + body.velocity * Engine.frameTime;
            if ((truck.position - spot.position).magnitude < 2)
                spot.gameObject.SendMessage("OnTriggerStay", truck.GetChild(0).GetComponent<Collider>());
            Engine.Frame();
        }
    }

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        return go;
    }

    static GameObject Panel(string name, int children, bool active, Type childComponent = null)
    {
        GameObject panel = Make(name, null);
        for (int i = 0; i < children; i++)
            Make(name + i, panel.transform, childComponent == null ? Type.EmptyTypes : new[] { childComponent });
        panel.SetActive(active);
        return panel;
    }

    static Text Label(string name)
    {
        return Make(name, null, typeof(Text)).GetComponent<Text>();
    }
}
