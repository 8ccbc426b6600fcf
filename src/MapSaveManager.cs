using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The levels, read from the "levels" text asset: each a line "id title", then its rows of cells, the
/// top row first. Blank lines part the levels; lines starting with # are comments.
/// </summary>
public static class MapSaveManager
{
	static List<string[]> _levels;

	static List<string[]> levels {
		get {
			if (_levels == null) {
				_levels = new List<string[]> ();
				var lines = Resources.Load<TextAsset> ("levels").text.Split ('\n').Select (l => l.Trim ()).Where (l => !l.StartsWith ("#"));
				var block = new List<string> ();
				foreach (var line in lines.Concat (new[] { "" })) {
					if (line != "") {
						block.Add (line);
					} else if (block.Count > 0) {
						_levels.Add (block.ToArray ());
						block.Clear ();
					}
				}
			}
			return _levels;
		}
	}

	public static int count { get { return levels.Count; } }

	/// <summary>
	/// A new save of the level at its start.
	/// </summary>
	public static MapSave Create(int index){
		var lines = levels [index];
		var head = lines [0].Split (new[] { ' ' }, 2);
		int height = lines.Length - 1;
		var save = new MapSave { id = int.Parse (head [0]), title = head [1], data = new string[lines [1].Length, height] };
		for (int y = 0; y < height; y++)
			for (int x = 0; x < lines [1].Length; x++)
				save.data [x, y] = lines [height - y] [x].ToString ();
		return save;
	}

	public static int ID2Index(int id){
		for (int i = 0; i < count; i++)
			if (Create (i).id == id)
				return i;
		return -1;
	}
}
