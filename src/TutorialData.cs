/*
 * A fixed tutorial move list of seven steps, each made of a starting cell and a direction. Four
 * steps go up, two go right and one goes down, in array order.
 */
using UnityEngine;

public class TutorialData
{
	public static GameRecord.Step[] steps =
	{
		new GameRecord.Step{from = new VectorInt2(2, 2), dir = Direction.Up},
		new GameRecord.Step{from = new VectorInt2(2, 1), dir = Direction.Up},
		new GameRecord.Step{from = new VectorInt2(3, 1), dir = Direction.Up},
		new GameRecord.Step{from = new VectorInt2(2, 0), dir = Direction.Up},

		new GameRecord.Step{from = new VectorInt2(2, 1), dir = Direction.Right},
		new GameRecord.Step{from = new VectorInt2(0, 0), dir = Direction.Right},

		new GameRecord.Step{from = new VectorInt2(1, 0), dir = Direction.Down},
	};


}
