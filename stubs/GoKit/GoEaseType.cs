// Stand-in for GoKit's ease types (the ones the scripts use).
public enum GoEaseType
{
    Linear,
    CubicInOut,
    CubicOut,
    CircIn,
    CircOut,
    BounceOut,
    Punch
}
