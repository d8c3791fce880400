using Xunit;

public class StartTests : Play
{
    [Fact]
    public void IntroRunsToItsEndAndTheMenuIsShown()
    {
        Scene.Wait(5);
        Assert.True(IntroManager.Instance.acceptcontinue);
        Assert.True(Shown("MenuManager.NewGame1Panel"));
        Assert.False(Shown("MenuManager.OptionsPanel"));
    }

    [Fact]
    public void AMenuTabClickSwitchesTheTab()
    {
        Scene.Wait(5);
        Do("call MenuManager.OptionsClicked");
        Scene.Wait(1);
        Assert.True(Shown("MenuManager.OptionsPanel"));
        Assert.False(Shown("MenuManager.NewGame1Panel"));
    }
}
