/*
 * Models one board piece as a rectangle whose min corner is its position, and edits the shared
 * MapSave grid directly. Each canMove check looks at the strip of cells just beyond one edge,
 * which must lie inside the grid and all be "空". Each move shifts the piece one cell by copying
 * its trailing row or column of ids into that strip and blanking the vacated one. Move returns
 * false and changes nothing when blocked.
 */
using UnityEngine;

public class Character {
	VectorInt2 _position;
	VectorInt2 _size;
	MapSave _map;
    string _id;

	public Character(MapSave map, VectorInt2 position, VectorInt2 size, string id){
		_map = map;
		_position = position;
		_size = size;
        _id = id;
	}

    public string id { get { return _id; } }

    public bool isKing { get { return id == "曹"; } }
		
	public VectorInt2 position{ get { return _position; } }

	public bool Move(Direction dir){
		bool result = false;
		if (dir == Direction.Right){
			result = MoveRight();
		}else if (dir == Direction.Left){
			result = MoveLeft();
		}else if (dir == Direction.Up){
			result = MoveUp();
		}else if (dir == Direction.Down){
			result = MoveDown();
		}
		return result;
	}

	public bool canMoveRight{
		get{ 
			// max is exclusive, so a piece at x 2 with width 2 has max.x 4 and cannot go right on
			// a grid of length 4 in the first dimension.
			if (max.x == _map.data.GetLength (0))
				return false;
			for (int i = min.y; i < max.y; i++) {
				if (_map.data [max.x, i] != "空")
					return false;
			}
			return true;
		}
	}
	bool MoveRight(){
		if (!canMoveRight)
			return false;
		for (int i = min.y; i < max.y; i++) {
			// The grid is updated before _position because min and max are derived from it and
			// must still describe the old cells.
			_map.data [max.x, i] = _map.data [min.x, i];
			_map.data [min.x, i] = "空";
		}
		_position += new VectorInt2 (1, 0);
		return true;
	}

	public bool canMoveLeft{
		get{ 
			if (min.x == 0)
				return false;
			for (int i = min.y; i < max.y; i++) {
				if (_map.data [min.x - 1, i] != "空")
					return false;
			}
			return true;
		}
	}
	bool MoveLeft(){
		if (!canMoveLeft)
			return false;
		for (int i = min.y; i < max.y; i++) {
			_map.data [min.x - 1, i] = _map.data [max.x - 1, i];
			_map.data [max.x - 1, i] = "空";
		}
		_position += new VectorInt2 (-1, 0);
		return true;
	}

	public bool canMoveUp{
		get{ 
			if (max.y == _map.data.GetLength (1))
				return false;
			for (int i = min.x; i < max.x; i++) {
				if (_map.data [i, max.y] != "空")
					return false;
			}
			return true;
		}
	}
	bool MoveUp(){
		if (!canMoveUp)
			return false;
		for (int i = min.x; i < max.x; i++) {
			_map.data [i, max.y] = _map.data [i, min.y];
			_map.data [i, min.y] = "空";
		}
		_position += new VectorInt2 (0, 1);
		return true;
	}

	public bool canMoveDown{
		get{ 
			if (min.y == 0)
				return false;
			for (int i = min.x; i < max.x; i++) {
				if (_map.data [i, min.y-1] != "空")
					return false;
			}
			return true;
		}
	}
	bool MoveDown(){
		if (!canMoveDown)
			return false;
		for (int i = min.x; i < max.x; i++) {
			_map.data [i, min.y - 1] = _map.data [i, max.y - 1];
			_map.data [i, max.y - 1] = "空";
		}
		_position += new VectorInt2 (0, -1);
		return true;
	}

	public VectorInt2 min { get { return _position; } }

	public VectorInt2 max { get { return _position + _size; } }

	public VectorInt2 size { get { return _size; } }
}
