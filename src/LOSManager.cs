public class LOSManager
{
	private static LOSManager s_instance = new LOSManager();

	public static LOSManager Instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// A target that ignores line of sight is always seen.
	/// </summary>
	public bool Check(Targetable a_source, Targetable a_target)
	{
		return a_target.IgnoreLOS || a_source.CheckLOS(a_target);
	}
}
