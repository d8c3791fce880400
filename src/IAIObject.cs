/// <summary>
/// An AI provider placed on an AI prefab: builds the AI that plays one seat.
/// </summary>
public interface IAIObject<TAI, TGame>
{
    TAI AI { get; }

    void Init(int playernumber, TGame game, bool forceinit);

    void Init(int playernumber);
}
