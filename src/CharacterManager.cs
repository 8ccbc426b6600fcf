/*
 * Builds and holds the static list of pieces for the loaded grid. Initilize scans the grid and
 * makes one Character per "兵" cell, one fixed 2x2 piece for the first "曹" cell, and one piece per
 * other id, sized by walking its cells. Later cells of an id already created are skipped. Lookups
 * go by list index or by min corner, and isGameOver is true once "曹" sits with its corner at
 * (1,0).
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager {
    static Dictionary<string, int> _name2Index;
    static List<Character> _characters;
	static CharacterManager(){
        _name2Index = new Dictionary<string, int>(){
            { "曹", 0 },
            { "黄", 1 },
            { "马", 2 },
            { "张", 3 },
            { "赵", 4 },
            { "关", 5 },
            { "兵", 6 }
        };
        _characters = new List<Character>();
	}

    public static int Name2Index(string name) {
        // Ids outside the table throw KeyNotFoundException. The index also serves as the avatar
        // number in SetAvatarID.
        return _name2Index[name];
    }

    public static int count{ get{ return _characters.Count; } }

	public static Character GetCharacter(int index){
		return _characters [index];
	}

    public static bool isGameOver {
        get {
            var c = FindByPosition(new VectorInt2(1, 0));
            if (c == null)
                return false;
            if (c.id == "曹")
                return true;
            return false;
        }
    }

	public static void Initilize(MapSave save){
            Dictionary<string, int> createrMap = new Dictionary<string, int>();
			_characters.Clear ();
            int height = save.data.GetLength(0);
            int width = save.data.GetLength(1);
			// With x as the outer loop and y as the inner one, the first cell met for a rectangle
			// is its min corner, so that is where each piece is placed.
			for (int x = 0; x < height; x++) {
				for (int y = 0; y < width; y++) {
					string name = save.data [x, y];
					if (name == "空") {
						continue;
					}
                    if (name == "兵") {
                        // Counts the soldiers; a fifth one throws.
                        var idx = 0;
                        if (!createrMap.ContainsKey("兵")) {
                            createrMap.Add("兵", 0); 
                        }
                        idx = createrMap["兵"];
                        if (idx == 4) {
                            throw new System.Exception("超过4个兵！");
                        }
                        createrMap["兵"] = idx + 1;
						_characters.Add (new Character (save, new VectorInt2 (x, y), new VectorInt2(1,1), "兵"));
					} else {
                        if (name == "曹") {
                            if (createrMap.ContainsKey("曹")) {
                                // Later "曹" cells are skipped, since the first one already placed
                                // the 2x2 piece.
                                continue;
                            }
                            createrMap.Add("曹", 1);
                                _characters.Add(new Character(save, new VectorInt2(x, y), new VectorInt2(2, 2), "曹"));
                        } else {
                            TryCreateGeneral(createrMap, name, new VectorInt2(x, y), save);
                        }
					}
				}
			}
	}

    static void TryCreateGeneral(Dictionary<string, int> createrMap, string id, VectorInt2 position, MapSave save){
        if (createrMap.ContainsKey(id)) {
            return;
        }
        createrMap.Add(id, 1);
        var size = CalSize(id, position, save);
        var c = new Character(save, position, size, id);
		_characters.Add (c);
	}

	/// <summary>
	/// Walks +x from the corner while cells match, then +y from the last matching column: cells
	/// (0,2) and (0,3) give size (1,2).
	/// </summary>
	static VectorInt2 CalSize(string id, VectorInt2 position, MapSave save){
        var height = save.data.GetLength(0);
        var width = save.data.GetLength(1);
		VectorInt2 size = new VectorInt2 (1, 1);
		// 向右计算
		while (position.x < height - 1) {
            if (save.data[position.x + 1, position.y] == id) {
				position.x++;
				size.x++;
			} else {
				break;
			}
		}

		// 向上计算
		while (position.y < width - 1) {
            if (save.data[position.x, position.y + 1] == id) {
				position.y ++;
				size.y++;
			} else {
				break;
			}
		}
		return size;
	}

    /// <summary>
    /// Matches the min corner only, so a cell inside a larger piece finds nothing and yields null.
    /// </summary>
    public static Character FindByPosition(VectorInt2 position) {
        for (int i = 0; i < _characters.Count; i ++) {
            if (_characters[i].position == position) {
                return _characters[i];
            }
        }
        return null;
    }
}
