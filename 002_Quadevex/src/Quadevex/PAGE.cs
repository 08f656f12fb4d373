namespace Quadevex
{
	/// <summary>
	/// The legal pages UpdateManager keeps up to date: the end user licence agreement and the
	/// privacy policy.
	/// </summary>
	public enum PAGE
	{
		EULA,
		PP
	}
}
