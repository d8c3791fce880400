/*
 * After five seconds the intro accepts continuing and the first new-game panel shows.
 */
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
}
