namespace ZALVITIA.Console
{
	/// <summary>
	/// States a test can be in.
	/// </summary>
	public enum TestStatus
	{
		Cancelled,
		Failed,
		Passed,
		Running,
	}
}
