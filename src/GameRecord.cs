using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The moves played on a level. Moving the same block again straight after counts as one merged step.
/// </summary>
public class GameRecord
{
	public class Step
	{
		public VectorInt2 from;
		public Direction dir;
	}

	public List<Step> steps = new List<Step> ();
	public bool completed;
	public int mergedStepCount;

	/// <summary>
	/// The block that moved last now stands at its from plus its direction: starting from there is the
	/// same block again.
	/// </summary>
	public void Add(VectorInt2 from, Direction dir){
		if (steps.Count == 0 || To (steps [steps.Count - 1]) != from)
			mergedStepCount++;
		steps.Add (new Step { from = from, dir = dir });
	}

	static VectorInt2 To(Step step){
		switch (step.dir) {
		case Direction.Up: return step.from + new VectorInt2 (0, 1);
		case Direction.Down: return step.from + new VectorInt2 (0, -1);
		case Direction.Left: return step.from + new VectorInt2 (-1, 0);
		default: return step.from + new VectorInt2 (1, 0);
		}
	}

	/// <summary>
	/// Three digits a step: x, y, direction.
	/// </summary>
	public string Encode(){
		return string.Concat (steps.Select (s => "" + s.from.x + s.from.y + (int)s.dir));
	}

	public void Decode(string code){
		steps.Clear ();
		mergedStepCount = 0;
		for (int i = 0; i + 2 < code.Length; i += 3)
			Add (new VectorInt2 (code [i] - '0', code [i + 1] - '0'), (Direction)(code [i + 2] - '0'));
	}
}
