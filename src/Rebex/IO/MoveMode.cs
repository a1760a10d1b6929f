namespace Rebex.IO
{
	/// <summary>
	/// What a Move deletes from the source: All (files and the directories emptied).
	/// </summary>
	public enum MoveMode
	{
		All,
	}
}
