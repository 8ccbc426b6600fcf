using UnityEngine;

/// <summary>
/// A level's board and the record of the moves played on it. data is indexed [x, y], y 0 being the
/// bottom row, where the exit is.
/// </summary>
public class MapSave
{
	public int id;
	public string title;
	public string[,] data;
	public GameRecord record = new GameRecord ();

	public int mergedStep { get { return record.mergedStepCount; } }

	/// <summary>
	/// A completed record keeps its moves as a replay.
	/// </summary>
	public bool hasReplay { get { return record.completed && record.steps.Count > 0; } }
}
