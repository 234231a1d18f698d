/*
 * Covers scene loading with fades, the Start and Retry buttons, the countdown scenes, the menu
 * pointer of MenuControllManager and the Android platform class. Loads are counted through
 * activeSceneChanged, and clicks go through ExecuteEvents as a pointer click would. The fade is
 * read from the alpha of the Image on the object named Player.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Scene flow, buttons, countdown, the menu pointer and the platform.
public class SceneTests : EngineTest {
    private static SceneController Scenes => Find<SceneController>("SceneManager");
    private static float FadeAlpha => Find<Image>("Player").color.a;

    private static void Click(GameObject target) {
        ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    [Fact]
    public void Scene_loads_run_one_at_a_time_behind_fades_and_step_the_level_index() {
        int loads = 0;
        SceneManager.activeSceneChanged += (oldScene, newScene) => loads++;
        Load("Menu");
        SceneController scenes = Scenes;
        Run(1);
        Assert.Equal(0, FadeAlpha);

        scenes.LoadNextLevel();
        // The second request comes while the first load runs and is dropped. The fade is half out
        // at 1 s, TPNI arrives by 2.1 s, and End never follows.
        scenes.LoadLevel("End");
        Run(1);
        Assert.Equal(0.5f, FadeAlpha, 1);
        Run(1.1f);
        Assert.Equal("TPNI", ActiveScene);
        Run(1);
        Assert.Equal(0.5f, FadeAlpha, 1);
        Run(2);
        Assert.Equal("TPNI", ActiveScene);
        // The same SceneController survives the load.
        Assert.Same(scenes, Scenes);

        scenes.LoadPreviousLevel();
        Run(2.1f);
        // Loading the previous level from TPNI loads TPNI again, making three scene changes
        // counting Menu.
        Assert.Equal(("TPNI", 3), (ActiveScene, loads));

        scenes.LoadLevel("Menu");
        Run(2.1f);
        scenes.LoadNextLevel();
        Run(2.1f);
        Assert.Equal("TPNI", ActiveScene);
    }

    [Fact]
    public void Next_and_previous_level_buttons_load_the_next_level_or_the_current_one_again() {
        int loads = 0;
        SceneManager.activeSceneChanged += (oldScene, newScene) => loads++;
        Load("Menu");
        Click(GameObject.Find("Start"));
        Run(2.1f);
        Assert.Equal("TPNI", ActiveScene);

        GameObject retry = Make("Retry");
        retry.AddComponent<Button>();
        retry.AddComponent<PreviousLevelListener>();
        // One frame lets PreviousLevelListener start before the click.
        Run();
        Click(retry);
        Run(2.1f);
        Assert.Equal(("TPNI", 3), (ActiveScene, loads));
    }

    [Fact]
    public void Countdown_shows_the_seconds_left_then_loads_the_next_level_or_from_End_the_Menu() {
        Load("Menu");
        Load("TransitionTPI");
        Text countdown = Find<Text>("Countdown");
        // TransitionTPI counts down from 2, one step per second, and has moved on to TPNI by 4.1
        // s.
        Assert.Equal("2", countdown.text);
        Run(1);
        Assert.Equal("1", countdown.text);
        Run(3.1f);
        Assert.Equal("TPNI", ActiveScene);

        Load("End");
        Run(4.1f);
        Assert.Equal("Menu", ActiveScene);
    }

    [Fact]
    public void Menu_pointer_clicks_a_button_on_A_or_X_or_after_2s_and_hides_while_the_trigger_is_touched() {
        MenuControllManager menu = SceneHost.MenuHands();
        GameObject target = Make("Target", 0, 1, 2);
        target.tag = "Button";
        SceneHost.Box(target, new Vector3(1, 0.5f, 0.1f));
        int clicks = 0;
        target.AddComponent<Button>().onClick.AddListener(() => clicks++);
        LineRenderer rightLine = menu.rightHandAvatar.GetComponent<LineRenderer>();
        Run();

        OVRInput.Press(OVRInput.Button.One);
        OVRInput.Press(OVRInput.Button.Three);
        // A and X each click the target in the same frame. The right line ends at z 1.95, the
        // box's near face (2 minus half of 0.1).
        Run();
        Assert.Equal(2, clicks);
        Assert.Equal(1.95f, rightLine.GetPosition(1).z, 4);
        // Holding the buttons adds no clicks until 2 s on the target, when both pointers click
        // again; the next second adds none.
        Run(1.9f);
        Assert.Equal(2, clicks);
        Run(0.2f);
        Assert.Equal(4, clicks);
        Run(1);
        Assert.Equal(4, clicks);

        // Touching the right trigger hides its line, and with the target gone the left line
        // reaches 100.1 in z.
        OVRInput.SetTouch(OVRInput.Touch.SecondaryIndexTrigger, true);
        target.SetActive(false);
        Run();
        Assert.False(rightLine.enabled);
        Assert.Equal(100.1f, menu.leftHandAvatar.GetComponent<LineRenderer>().GetPosition(1).z, 3);
    }

    [Fact]
    public void Android_platform_does_not_initialise_and_answers_requests_with_id_0() {
        Oculus.Platform.AndroidPlatform platform = new Oculus.Platform.AndroidPlatform();
        Assert.False(platform.Initialize("app"));
        Assert.Equal(0UL, platform.AsyncInitialize("app").RequestID);
    }
}
