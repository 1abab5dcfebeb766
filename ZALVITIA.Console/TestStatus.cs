namespace ZALVITIA.Console
{
	/// <summary>
	/// States a test can be in. Nothing in these files uses it.
	/// </summary>
	public enum TestStatus
	{
		Cancelled,
		Failed,
		Passed,
		Running,
	}
}
