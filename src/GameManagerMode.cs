/// <summary>
/// Whether the new-game screen seats players for a local game or for an online custom game.
/// </summary>
public enum GameManagerMode
{
	Local,
	Online
}
