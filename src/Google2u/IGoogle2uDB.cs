namespace Google2u
{
	/// <summary>
	/// A generated sheet table: its rows by row id name.
	/// </summary>
	public interface IGoogle2uDB
	{
		IGoogle2uRow GetGenRow(string in_RowString);
	}
}
