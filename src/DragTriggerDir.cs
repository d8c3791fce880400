/// <summary>
/// The drag directions that pick up a player entry: Horizontal in the roster (a vertical drag
/// scrolls the list instead), Both once the entry sits in a seat.
/// </summary>
public enum DragTriggerDir
{
	Horizontal,
	Both
}
