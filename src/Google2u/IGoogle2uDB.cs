namespace Google2u
{
	/// <summary>
	/// A generated sheet table.
	/// </summary>
	public interface IGoogle2uDB
	{
	}
}
