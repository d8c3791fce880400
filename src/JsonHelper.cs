using ddNet.CoreModel;

/// <summary>
/// Turns game state into JSON and back (saved local games), with the model's JSON settings.
/// </summary>
public static class JsonHelper
{
	public static string Serialize(object value)
	{
		return ModelJson.Serialize(value);
	}

	public static T Deserialize<T>(string json)
	{
		return ModelJson.Deserialize<T>(json);
	}
}
