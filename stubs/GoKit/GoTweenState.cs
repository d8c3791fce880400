// Stand-in for GoKit's tween states.
public enum GoTweenState
{
    Running,
    Complete,
    Destroyed
}
