using I2.Loc;
using UnityEngine;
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
}
