/*
 * Drives each hydraulic machine controller with keys held for a span of engine time and with touch
 * sliders. It checks how far the joint limits that stand for part positions move, and which clip
 * and pitch each audio source plays. Machine builds the controller with a car controller, three
 * audio sources and a distinct clip for every public AudioClip field. Jointed builds the parts,
 * and Slider wires a slider's value change to the controller's handler. Several worked rates show
 * up in the assertions, such as a limit moving 0.1 during a 0.2 second hold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MachineTests : EngineTest
{
    static Rigidbody Jointed(float linear, float angular = 0)
    {
        // The joint's limits serve as the part's position: linearLimit for sliding parts, and
        // lowAngularXLimit and angularYLimit, both set to the same value, for turning parts.
        Rigidbody body = Make("Part", null, typeof(Rigidbody), typeof(ConfigurableJoint)).GetComponent<Rigidbody>();
        ConfigurableJoint joint = body.GetComponent<ConfigurableJoint>();
        joint.linearLimit = new SoftJointLimit { limit = linear };
        joint.lowAngularXLimit = joint.angularYLimit = new SoftJointLimit { limit = angular };
        return body;
    }

    static float Linear(Rigidbody body) { return body.GetComponent<ConfigurableJoint>().linearLimit.limit; }
    /// <summary>
    /// Reads only lowAngularXLimit. The crane test reads angularYLimit directly where that is the
    /// one expected to change.
    /// </summary>
    static float Angular(Rigidbody body) { return body.GetComponent<ConfigurableJoint>().lowAngularXLimit.limit; }

    /// <summary>A machine with its controller, audio sources and one clip per clip field, named after it.</summary>
    static T Machine<T>() where T : MonoBehaviour
    {
        // Three AudioSources are added, and tests address them by index through Audio, as separate
        // sound channels.
        GameObject machine = Make(typeof(T).Name, null, typeof(RCC_CarControllerV3), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource));
        T controller = machine.AddComponent<T>();
        // Only public fields are found, because GetFields is called without binding flags. Each
        // clip is named after its field so assertions can compare the exact instance, such as
        // fork.mStart.
        foreach (var field in typeof(T).GetFields())
            if (field.FieldType == typeof(AudioClip)) field.SetValue(controller, new AudioClip { name = field.Name, length = 1 });
        return controller;
    }

    /// <summary>A slider on a touch panel, wired to the handler as the scene wires it.</summary>
    static Slider Slider<TPanel>(Action<Slider> handler) where TPanel : Component
    {
        Slider slider = Make("Slider", null, typeof(Slider), typeof(TPanel)).GetComponent<Slider>();
        // The listener ignores the new value and passes the slider itself, so the handler reads
        // slider.value. Setting the value in Hold fires it.
        slider.onValueChanged.AddListener(value => handler(slider));
        return slider;
    }

    static void Press(KeyCode key, float seconds)
    {
        // The key stays down for the whole run and is released afterwards, so a controller sees it
        // held on every frame of that span.
        Input.SetKey(key, true);
        Engine.Run(seconds);
        Input.SetKey(key, false);
    }

    static AudioSource Audio(Component machine, int index) { return machine.GetComponents<AudioSource>()[index]; }
    /// <summary>
    /// Compares to three decimal places, which allows for frame-step rounding in Engine.Run.
    /// </summary>
    static void Near(double expected, float actual) { Assert.Equal(expected, actual, 3); }

    [Fact]
    public void TheForkLiftMovesItsForkAndBarWithinBoundsWithItsSounds()
    {
        var fork = Machine<Home_ForkLift>();
        fork.fork = Jointed(0.5f);
        fork.bar = Jointed(0.5f);
        fork.moveLimit = 1;
        fork.vSlider = Slider<SpriteTouchPanelV>(fork.VHydraulic);
        fork.hSlider = Slider<SpriteTouchPanelH>(fork.HHydraulic);
        Engine.Frame();

        // Three seconds of LeftShift would go past the limit, so the fork must stop at moveLimit
        // 1.
        Press(KeyCode.LeftShift, 3);
        Assert.InRange(Linear(fork.fork), 1, 1.01f);
        // RightCommand lowers the bar from 0.5 to 0.4 in 0.2 seconds.
        Press(KeyCode.RightCommand, 0.2f);
        Near(0.4, Linear(fork.bar));
        float top = Linear(fork.fork);
        // Holding the slider down plays mStart on the first frame. After 0.38 seconds the fork is
        // 0.2 lower, and source 0 loops mLoop at pitch 1.15.
        Hold(fork.vSlider, -0.5f);
        Engine.Frame();
        Assert.Equal(fork.mStart, Audio(fork, 0).clip);
        Engine.Run(0.38f);
        Near(top - 0.2, Linear(fork.fork));
        Near(1.15, Audio(fork, 0).pitch);
        Assert.Equal(fork.mLoop, Audio(fork, 0).clip);
        Assert.True(Audio(fork, 0).loop);
        // Letting go snaps the slider back to 0 and plays mEnd at pitch 1.
        Hold(fork.vSlider, null);
        Engine.Frame();
        Assert.Equal(0, fork.vSlider.value);
        Assert.Equal(fork.mEnd, Audio(fork, 0).clip);
        Assert.Equal(1, Audio(fork, 0).pitch);
        // The horizontal slider raises the bar from 0.4 to 0.5 and drives source 1, not source 0,
        // at pitch 1.25.
        Hold(fork.hSlider, 0.5f);
        Engine.Run(0.2f);
        Near(0.5, Linear(fork.bar));
        Near(1.25, Audio(fork, 1).pitch);

        // Once canControl is false, keys no longer move the fork.
        fork.GetComponent<RCC_CarControllerV3>().canControl = false;
        Press(KeyCode.LeftCommand, 0.2f);
        Near(top - 0.2, Linear(fork.fork));

        // A fork lift with no bar assigned must still take the bar key and the horizontal slider,
        // and start mStart on source 1.
        var barless = Machine<Home_ForkLift>();
        barless.fork = Jointed(0.5f);
        barless.vSlider = Slider<SpriteTouchPanelV>(barless.VHydraulic);
        barless.hSlider = Slider<SpriteTouchPanelH>(barless.HHydraulic);
        Engine.Frame();
        Press(KeyCode.RightShift, 0.2f);
        Hold(barless.hSlider, 0.5f);
        Engine.Run(0.2f);
        Assert.Equal(barless.mStart, Audio(barless, 1).clip);
    }

    [Fact]
    public void TheMountedForkLiftTiltsThenRaisesItsBarThenItsForkAndWarnsWhileMounted()
    {
        var fork = Machine<MountedForkLift>();
        // Two tilting parts start at angle 1, and two sliding parts, fork then bar, start at 0.
        fork.angularObj = new[] { Jointed(0, 1), Jointed(0, 1) };
        fork.motionObj = new[] { Jointed(0), Jointed(0) };
        fork.barLimit = fork.forkLimit = 1;
        fork.vSlider = Slider<SpriteTouchPanelV>(fork.VHydraulic);
        fork.hSlider = Slider<SpriteTouchPanelH>(fork.HHydraulic);
        fork.massReduce = Make("Mount", null, typeof(ReduceMass));
        Engine.Frame();

        // RightCommand for one second tilts only the first part, from 1 to 11.
        Press(KeyCode.RightCommand, 1);
        Near(11, Angular(fork.angularObj[0]));
        Near(1, Angular(fork.angularObj[1]));
        // Lifting raises the bar, motionObj[1], first: 0.5 after one second while the fork stays
        // at 0. The fork starts moving only after the bar reaches barLimit 1.
        Press(KeyCode.LeftShift, 1);
        Near(0.5, Linear(fork.motionObj[1]));
        Near(0, Linear(fork.motionObj[0]));
        Press(KeyCode.LeftShift, 1.2f);
        Assert.InRange(Linear(fork.motionObj[1]), 1, 1.01f);
        Assert.InRange(Linear(fork.motionObj[0]), 0.05f, 0.12f);

        GameObject truck = Make("Truck", null, typeof(RCC_CarControllerV3));
        // A Vehicle-tagged child of a truck staying in the mount's trigger counts as mounted. The
        // slider then cannot move the fork, and source 0 plays mWarning.
        fork.massReduce.SendMessage("OnTriggerStay", Tagged("Vehicle", truck.transform));
        float before = Linear(fork.motionObj[0]);
        Hold(fork.vSlider, 0.5f);
        Engine.Run(0.1f);
        Assert.Equal(before, Linear(fork.motionObj[0]));
        Assert.Equal(fork.mWarning, Audio(fork, 0).clip);
    }

    [Fact]
    public void TheCraneExtendsItsCylindersInTurnAndTurnsItsArms()
    {
        var crane = Machine<Home_Crane>();
        crane.angularObj = new[] { Jointed(0), Jointed(0), Jointed(0), Jointed(0) };
        crane.motionObj = new[] { Jointed(0), Jointed(0) };
        Engine.Frame();

        // The first cylinder extends 0.5 per second, reaching 1.6 after 3.2 seconds, while the
        // second has not moved. The second starts only once the first stops near 1.7.
        Press(KeyCode.LeftShift, 3.2f);
        Near(1.6, Linear(crane.motionObj[0]));
        Near(0, Linear(crane.motionObj[1]));
        Press(KeyCode.LeftShift, 0.4f);
        Assert.InRange(Linear(crane.motionObj[0]), 1.7f, 1.71f);
        Assert.InRange(Linear(crane.motionObj[1]), 0.05f, 0.15f);
        float first = Linear(crane.motionObj[0]), second = Linear(crane.motionObj[1]);
        // Retracting for 0.1 seconds lowers the first cylinder by 0.01 and the second by 0.05.
        Press(KeyCode.LeftCommand, 0.1f);
        Near(first - 0.01, Linear(crane.motionObj[0]));
        Near(second - 0.05, Linear(crane.motionObj[1]));

        // Alpha3 turns arm 0 to -10, and holding Alpha1 afterwards leaves it at -10.
        Press(KeyCode.Alpha3, 1);
        Near(-10, Angular(crane.angularObj[0]));
        Press(KeyCode.Alpha1, 1);
        Near(-10, Angular(crane.angularObj[0]));
        Press(KeyCode.Alpha5, 3);
        // The third arm is checked through angularYLimit, which reaches about 20 after three
        // seconds.
        Assert.InRange(crane.angularObj[3].GetComponent<ConfigurableJoint>().angularYLimit.limit, 20, 20.2f);
    }

    [Fact]
    public void TheLoaderMovesItsArmsAndItsBucketFromTheBucketsLinearLimit()
    {
        var loader = Machine<InloaderController>();
        loader.angularObj = new[] { Jointed(0), Jointed(0), Jointed(0), Jointed(0) };
        // The bucket starts with linear limit 0.3 and angular limit 20.
        loader.motionObj = Jointed(0.3f, 20);
        Engine.Frame();

        // 0.02 seconds of LeftCommand lowers the bucket from 0.3 to 0.29, then a second of
        // LeftShift raises it to a stop near 0.5.
        Press(KeyCode.LeftCommand, 0.02f);
        Near(0.29, Linear(loader.motionObj));
        Press(KeyCode.LeftShift, 1);
        Assert.InRange(Linear(loader.motionObj), 0.5f, 0.51f);
        Press(KeyCode.RightShift, 3);
        Assert.InRange(Angular(loader.angularObj[2]), 28, 28.2f);
        // RightCommand moves arms 0 and 3 together, so their angles stay equal, ending between 23
        // and 23.2.
        Press(KeyCode.RightCommand, 0.5f);
        Near(Angular(loader.angularObj[0]), Angular(loader.angularObj[3]));
        Assert.InRange(Angular(loader.angularObj[0]), 23, 23.2f);
    }

    [Fact]
    public void TheMiniLoaderMovesItsJointFromItsLinearLimitByKeyAndSlider()
    {
        var loader = Machine<MiniInloaderController>();
        loader.motionObj = Jointed(0.1f, 0.5f);
        loader.vSlider = Slider<SpriteTouchPanelV>(loader.VHydraulic);
        Engine.Frame();

        // The key lowers the joint from 0.1 to 0.09. The slider at 0.5 then raises it to 0.14 in
        // 0.1 seconds, with mStart at pitch 1.15, and it settles near 0.167 while mLoop plays.
        Press(KeyCode.LeftCommand, 0.02f);
        Near(0.09, Linear(loader.motionObj));
        Hold(loader.vSlider, 0.5f);
        Engine.Run(0.1f);
        Near(0.14, Linear(loader.motionObj));
        Near(1.15, Audio(loader, 0).pitch);
        Assert.Equal(loader.mStart, Audio(loader, 0).clip);
        Engine.Run(0.3f);
        Assert.InRange(Linear(loader.motionObj), 0.162f, 0.172f);
        Assert.Equal(loader.mLoop, Audio(loader, 0).clip);
    }

    [Fact]
    public void TheBridgeErectorMovesEachPartOnItsOwnChannel()
    {
        var erector = Machine<BridgeErectorController>();
        erector.angularObj = new[] { Jointed(0), Jointed(0), Jointed(0), Jointed(0) };
        // Each part has its own starting limit. Part 2 starts at 10.9, and its position on the z
        // axis is set before the first frame.
        erector.motionObj = new[] { Jointed(0), Jointed(0.5f), Jointed(10.9f), Jointed(0), Jointed(0) };
        erector.motionObj[2].transform.position = new Vector3(0, 0, -16.99f);
        erector.freeLiftLimit = erector.mainLiftLimit = erector.mainHandLimit = 1;
        erector.freeLifterSlider = Slider<SpriteTouchPanelV>(erector.FreeLifer);
        erector.mainLifterSlider = Slider<SpriteTouchPanelH>(erector.MainLifer);
        erector.standerSlider = Slider<SpriteTouchPanelV>(erector.MoveStander);
        erector.mainHandSlider = Slider<SpriteTouchPanelV>(erector.MainHand);
        erector.handSlider = Slider<SpriteTouchPanelH>(erector.HolderHand);
        Engine.Frame();

        // RightBracket moves part 2 from 10.9 to a stop just above 11.
        Press(KeyCode.RightBracket, 1);
        Assert.InRange(Linear(erector.motionObj[2]), 11, 11.01f);
        Press(KeyCode.Alpha9, 1.2f);
        Assert.InRange(Angular(erector.angularObj[3]), 9.5f, 9.7f);
        Press(KeyCode.Alpha2, 0.2f);
        Near(0.1, Linear(erector.motionObj[3]));

        // Two sliders held at once drive separate channels: the hand slider turns arm 0 with
        // source 2 at pitch 0.8, and the free lifter moves part 0 with source 1 at pitch 1.25 and
        // mStart. Source 0 stays at pitch 1.
        Hold(erector.handSlider, -2);
        Hold(erector.freeLifterSlider, 0.5f);
        Engine.Run(0.2f);
        Assert.InRange(Angular(erector.angularObj[0]), 9.1f, 9.3f);
        Near(0.8, Audio(erector, 2).pitch);
        Near(0.1, Linear(erector.motionObj[0]));
        Near(1.25, Audio(erector, 1).pitch);
        Assert.Equal(erector.mStart, Audio(erector, 1).clip);
        Assert.Equal(1, Audio(erector, 0).pitch);
        // After a further 0.2 seconds sources 1 and 2 move on to their vLoop and hLoop clips.
        Engine.Run(0.2f);
        Assert.Equal(erector.vLoop, Audio(erector, 1).clip);
        Assert.Equal(erector.hLoop, Audio(erector, 2).clip);
    }

    [Fact]
    public void TheContainerOpensItsDoorAndTipsAndSlidesItsBoxFromOneSlider()
    {
        var container = Machine<ContainerController>();
        container.angularObj = new[] { Jointed(0), Jointed(0) };
        container.motionObj = Jointed(0.5f);
        container.angularLimit = 90;
        container.moveLimit = 1;
        container.doorSlider = Slider<SpriteTouchPanelV>(container.AngularHydraulic);
        container.boxSlider = Slider<SpriteTouchPanelH>(container.MotionHydraulic);
        Engine.Frame();

        // In 0.2 seconds the door slider opens angular part 0 to 1 at pitch 1.15. The box slider
        // tips angular part 1 to 0.2 and slides the box from 0.5 to 0.3, with source 1 at pitch
        // 1.75.
        Hold(container.doorSlider, 5);
        Hold(container.boxSlider, 1);
        Engine.Run(0.2f);
        Near(1, Angular(container.angularObj[0]));
        Near(1.15, Audio(container, 0).pitch);
        Near(0.2, Angular(container.angularObj[1]));
        Near(0.3, Linear(container.motionObj));
        Near(1.75, Audio(container, 1).pitch);
        // Releasing only the box slider plays mEnd on source 1, while source 0 keeps mStart.
        Hold(container.boxSlider, null);
        Engine.Frame();
        Assert.Equal(container.mEnd, Audio(container, 1).clip);
        Assert.Equal(container.mStart, Audio(container, 0).clip);
    }

    [Fact]
    public void ThePlatformTrailersSuspensionTiltsWithItsLift()
    {
        var trailer = Machine<PlatformTrailerController>();
        trailer.motionObj = Jointed(0.15f);
        trailer.motionLimit = 0.3f;
        trailer.hydraulicSus = new[] { Make("Left").transform, Make("Right").transform };
        trailer.motionSlider = Slider<SpriteTouchPanelV>(trailer.VHydraulic);
        Engine.Frame();

        // Lifting takes the joint from 0.15 to 0.25 and tilts the right suspension to 10 degrees.
        // At 0.2 the left one shows 5 degrees, so the tilt follows the lift.
        Press(KeyCode.LeftShift, 0.2f);
        Near(0.25, Linear(trailer.motionObj));
        Assert.Equal(10, trailer.hydraulicSus[1].localRotation.eulerAngles.x, 2);
        Hold(trailer.motionSlider, 0.5f);
        Engine.Run(0.1f);
        Near(0.2, Linear(trailer.motionObj));
        Assert.Equal(5, trailer.hydraulicSus[0].localRotation.eulerAngles.x, 2);
        Near(1.15, Audio(trailer, 0).pitch);
        // Holding the slider the other way raises the lift to its motionLimit of 0.3 and stops
        // there.
        Hold(trailer.motionSlider, -0.5f);
        Engine.Run(0.2f);
        Assert.InRange(Linear(trailer.motionObj), 0.3f, 0.31f);
    }

    [Fact]
    public void TheStraddleCarrierLowersOnlyWhileTheHydraulicMayGoDown()
    {
        var straddle = Machine<StruddleController>();
        // The main lift, motionObj[2], starts at 1 and the hand part at 0.
        straddle.motionObj = new[] { Jointed(0), Jointed(0), Jointed(1) };
        straddle.mainSlider = Slider<SpriteTouchPanelV>(straddle.MainHydraulic);
        straddle.handSlider = Slider<SpriteTouchPanelH>(straddle.HandHydraulic);
        HydraulicLimit limit = Add<HydraulicLimit>("Main");
        Engine.Frame();

        // In 0.2 seconds the main lift lowers from 1 to 0.8, and the hand moves to 0.1 with source
        // 1 at pitch 1.25.
        Hold(straddle.mainSlider, -1);
        Hold(straddle.handSlider, 0.5f);
        Engine.Run(0.2f);
        Near(0.8, Linear(straddle.motionObj[2]));
        Near(0.1, Linear(straddle.motionObj[1]));
        Near(1.25, Audio(straddle, 1).pitch);
        // A container hitting the HydraulicLimit holds the main lift at 0.8 and plays mWarning on
        // source 0.
        Hit(limit, Tagged("Container"));
        Engine.Run(0.2f);
        Near(0.8, Linear(straddle.motionObj[2]));
        Assert.Equal(straddle.mWarning, Audio(straddle, 0).clip);
        // Raising is still allowed while blocked: the lift goes from 0.8 to 1.1.
        Hold(straddle.mainSlider, 1);
        Engine.Run(0.2f);
        Near(1.1, Linear(straddle.motionObj[2]));
    }
}
