using System.Collections.Generic;

/// <summary>
/// A record's moves, to be played back in order.
/// </summary>
public class GameReplay
{
	public readonly List<GameRecord.Step> steps;

	public GameReplay(GameRecord record){
		steps = new List<GameRecord.Step> (record.steps);
	}
}
