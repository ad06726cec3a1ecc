namespace Google2u
{
	/// <summary>
	/// One row of a generated sheet table.
	/// </summary>
	public interface IGoogle2uRow
	{
	}
}
