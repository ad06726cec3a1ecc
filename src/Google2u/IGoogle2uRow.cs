namespace Google2u
{
	/// <summary>
	/// One row of a generated sheet table: its columns as text, by position or by column name.
	/// </summary>
	public interface IGoogle2uRow
	{
		int Length { get; }
		string this[int i] { get; }
		string GetStringDataByIndex(int index);
		string GetStringData(string colID);
	}
}
