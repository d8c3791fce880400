using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class BoardTests : Play
{
    // Job 5: language, animation speed, sound and music, quit.
    [Fact]
    public void OptionsSetLanguageSpeedSoundAndQuit()
    {
        Scene.Wait(5);
        Do("call MenuManager.OptionsClicked");
        try
        {
            Do("click SetLanguage.German");
            Assert.Equal("Abbrechen", ScriptLocalization.Get("Cancel"));
            Assert.False(Scene.Find("SetLanguage.English").GetComponent<UnityEngine.UI.Toggle>().isOn);
        }
        finally
        {
            LocalizationManager.CurrentLanguage = "English";
        }
        Do("click SpeedFast");
        Assert.Equal(OptionsManager._.FastMovementDuration, ParameterHolder._.GUIMovementDuration);
        Do("click MainGameScreenManager.GameFxToggle");
        Do("click MainGameScreenManager.GameMusicToggle");
        Assert.False(SoundManager._.SoundOn);
        Assert.False(SoundManager._.MusicOn);
        Do("call ExitGameButton.OnClick");
        Scene.Wait(1);
        Do("call YesNoActionPanelManager.DoAction1");
        Scene.Wait(1);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TheSavedSpeedAndSwitchesComeBackInANewScene()
    {
        Scene.Wait(1);
        OptionsManager._.SetSpeed(1);
        SoundManager._.ToggleSound(false);
        EngineLoop.Reset();
        Scene.Build();
        EngineLoop.Step();
        ParameterHolder._.GUIMovementDuration = 1f;
        OptionsManager._.SetSpeed(-1);
        Assert.Equal(OptionsManager._.FastMovementDuration, ParameterHolder._.GUIMovementDuration);
        Assert.False(SoundManager._.SoundOn);
        Assert.False(Scene.Find("MainGameScreenManager.GameFxToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.True(Scene.Find("SpeedFast").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }

    [Fact]
    public void AnUnknownLanguageKeepsTheCurrentOne()
    {
        Scene.Wait(1);
        var go = new GameObject("SetLanguage.Klingon");
        go.AddComponent<UnityEngine.UI.Toggle>();
        var set = go.AddComponent<SetLanguage>();
        set.Language = "Klingon";
        set.ApplyLanguage(true);
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
    }

    [Fact]
    public void DecliningTheQuitPromptKeepsTheGameRunning()
    {
        Scene.Wait(5);
        Do("call ExitGameButton.OnClick");
        Scene.Wait(1);
        Do("call YesNoActionPanelManager.DoAction2");
        Scene.Wait(1);
        Assert.False(Application.QuitRequested);
        Assert.False(YesNoActionPanelManager._.Active);
    }

    static bool Focused(string name)
    {
        return Shown(name + ".Focus") && EventSystem.current.currentSelectedGameObject == Scene.Find(name);
    }

    // Job 6: stick, A, B and bumpers in the menu of a controller build.
    [Fact]
    public void AControllerMovesFocusThroughTheOptionsSelectsAndLeaves()
    {
        InputTypeHelper._.EnableControllerInput = true;
        Scene.Wait(5);
        Do("click OptionsTab");
        Assert.True(Shown("MenuManager.OptionsPanel"));
        Do("key Down");
        Scene.Wait(0.2f);
        Assert.True(Shown("ControllerTooltip"));
        Assert.False(Shown("HideWithController"));
        Assert.True(Focused("SpeedNormal"));
        Do("key Right");
        Scene.Wait(0.2f);
        Assert.True(Focused("SpeedFast"));
        Assert.False(Shown("SpeedNormal.Focus"));
        Do("key JoystickButton0");
        Assert.True(Scene.Find("SpeedFast").GetComponent<Toggle>().isOn);
        Assert.Equal(OptionsManager._.FastMovementDuration, ParameterHolder._.GUIMovementDuration);
        Do("key JoystickButton1");
        Scene.Wait(0.2f);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.Equal(NewGameManager._.EnterRankedGameButton, EventSystem.current.currentSelectedGameObject);
        Do("key RightBumper");
        Assert.True(Shown("MenuManager.RunningGamesPanel"));
    }

    [Fact]
    public void FocusMovesToTheVisibleRankedButtonWhenTheFocusedOneHides()
    {
        InputTypeHelper._.EnableControllerInput = true;
        Scene.Wait(5);
        Do("key Down");
        NewGameManager._.SetFocus();
        Scene.Wait(0.1f);
        Assert.Equal(NewGameManager._.EnterRankedGameButton, EventSystem.current.currentSelectedGameObject);
        NewGameManager._.EnterRankedClicked();
        Scene.Wait(0.1f);
        Assert.Equal(NewGameManager._.ExitRankedGameButton, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void AHigherPriorityRequestKeepsFocusUntilRevoked()
    {
        Scene.Wait(1);
        var low = Scene.Find("SpeedNormal");
        var high = Scene.Find("SetLanguage.German");
        FocusManager._.RequestFocus(high, 1);
        FocusManager._.RequestFocus(low);
        Assert.Equal(high, FocusManager._.GetPrioritisedGameObject());
        FocusManager._.RevokeFocus(high, 1);
        Assert.Equal(low, FocusManager._.GetPrioritisedGameObject());
    }

    [Fact]
    public void InPointerModeTabWalksTheTogglesAndTheStickTakesOver()
    {
        Scene.Wait(5);
        Assert.True(InputTypeHelper._.PointerActive);
        Do("call MenuManager.OptionsClicked");
        Do("click SetLanguage.English");
        Do("key Tab");
        Assert.Equal(Scene.Find("SetLanguage.German"), EventSystem.current.currentSelectedGameObject);
        Do("key Down");
        Scene.Wait(0.1f);
        Assert.False(InputTypeHelper._.PointerActive);
        Assert.True(Shown("ControllerTooltip"));
    }

    [Fact]
    public void SubmitClicksOnlyAnInteractableButton()
    {
        Scene.Wait(1);
        int clicks = 0;
        var button = new GameObject("Target").AddComponent<Button>();
        button.onClick.AddListener(() => clicks++);
        var go = new GameObject("Submit");
        var submit = go.AddComponent<ClickButtonOnSubmit>();
        submit.Button = button;
        button.interactable = false;
        EventSystem.Submit(go);
        Assert.Equal(0, clicks);
        submit.RequireInteractable = false;
        EventSystem.Submit(go);
        Assert.Equal(1, clicks);
    }

    static float MapAngle { get { return Scene.Find("RotateMapController.mapTransform").transform.localEulerAngles.y; } }

    // Job 4: the board turns one step each way and back; cameras and layers follow the screen.
    [Fact]
    public void TheBoardTurnsResetsAndTheViewsFollowTheScreen()
    {
        Scene.Wait(5);
        Do("click RotateMapButton.CW");
        Scene.Wait(3);
        Assert.Equal(60f, MapAngle, 1);
        Do("click RotateMapButton.CCW");
        Scene.Wait(3);
        Do("click RotateMapButton.CCW");
        Scene.Wait(3);
        Assert.Equal(300f, MapAngle, 1);
        Do("click RotateMapButton.Reset");
        Scene.Wait(3);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, MapAngle), 1);
        Do("call OrthographicCameraController.Zoom 0.5");
        var map = Scene.Find("OrthographicCameraController").GetComponent<Camera>();
        Assert.Equal(17.76846f * 1080 / 1920 * 0.5f, map.orthographicSize, 3);
        try
        {
            Screen.width = 1024;
            Screen.height = 768;
            Scene.Wait(0.1f);
            Assert.Equal(new Vector3(56, 157, -170), Camera.main.transform.localPosition);
            Assert.Equal(17.76846f * 768 / 1024 * 0.5f, map.orthographicSize, 3);
            Assert.Equal(1024f / 768 / 2.8f, Scene.Find("FullScreenUI").transform.localScale.x, 3);
            Assert.Equal(-258f / (1024f / 768), Scene.Find("ScaleAxisHelper").transform.localPosition.z, 2);
        }
        finally
        {
            Screen.width = 1920;
            Screen.height = 1080;
        }
    }

    [Fact]
    public void AClickIsRefusedWhileTheBoardStillTurns()
    {
        Scene.Wait(5);
        Do("click RotateMapButton.CW");
        Scene.Wait(0.5f);
        Assert.True(RotateMapController._.Rotating);
        Do("click RotateMapButton.CW");
        Scene.Wait(3);
        Assert.Equal(60f, MapAngle, 1);
    }
}
