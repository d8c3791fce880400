namespace ddNet.BaseLogic.Framework
{
	/// <summary>
	/// The same timer under the framework's namespace; all of it comes from the global Run.
	/// </summary>
	public class Run : global::Run
	{
		protected Run()
		{
		}
	}
}
