/*
 * Turns drags on a board piece into moves. OnBeginDrag snapshots which directions are allowed.
 * OnDrag previews the drag by offsetting the view along one axis, within one cell. OnEndDrag picks
 * a direction, applies the move and records it with GameController. In the tutorial, only the
 * tutorial character reacts, and only in the tutorial direction.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class BlockViewTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
	Dictionary<Direction, bool> _canMove = new Dictionary<Direction, bool>();

	public BlockView blockView{ get { return GetComponent<BlockView> (); } }

	public void OnPointerDown(PointerEventData evt){
	}

	public void OnBeginDrag(PointerEventData data){
		// The snapshot gates both the preview and the final move. In the tutorial, Down also needs
		// free space, while the other tutorial directions rely on the Move call to refuse a
		// blocked step.
		_canMove.Clear ();
        if (GameController.isInTutorial) {
            _canMove.Add(Direction.Left, GameController.currentTutorialDir == Direction.Left);
            _canMove.Add(Direction.Right, GameController.currentTutorialDir == Direction.Right);
            _canMove.Add(Direction.Up, GameController.currentTutorialDir == Direction.Up);
            _canMove.Add(Direction.Down, GameController.currentTutorialDir == Direction.Down && blockView.CanMove(Direction.Down));
        } else {
		    _canMove.Add (Direction.Left, blockView.CanMove (Direction.Left));
		    _canMove.Add (Direction.Right, blockView.CanMove (Direction.Right));
		    _canMove.Add (Direction.Up, blockView.CanMove (Direction.Up));
		    _canMove.Add (Direction.Down, blockView.CanMove (Direction.Down));
        }
	}

    
    private bool isValid {
        get {
            if (GameController.isInTutorial && blockView.character != GameController.currentTutorialChara) {
                return false;
            }
            return true;
        }
    }

	public void OnDrag(PointerEventData data){
        if (!isValid) return;
		Vector2 begin, current;
        // Both points are mapped into the parent's local space, so the offset is in the same units
        // as anchored positions.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, data.pressPosition, Camera.main, out begin);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, data.position, Camera.main, out current);
		var delta = current - begin;
		if (!_canMove [Direction.Up] && delta.y > 0) {
			delta.y = 0;
		}
		if (!_canMove [Direction.Down] && delta.y < 0) {
			delta.y = 0;
		}
		if (!_canMove [Direction.Left] && delta.x < 0) {
			delta.x = 0;
		}
		if (!_canMove [Direction.Right] && delta.x > 0) {
			delta.x = 0;
		}
		delta.y = Mathf.Min (delta.y, BlockView.BlockSize);
		delta.y = Mathf.Max (delta.y, -BlockView.BlockSize);
		delta.x = Mathf.Min (delta.x, BlockView.BlockSize);
		delta.x = Mathf.Max (delta.x, -BlockView.BlockSize);
		// Only the larger component is shown: a delta of (300, -50) with Right allowed clamps to
		// (220, -50) and shows as (220, 0).
		if (Mathf.Abs (delta.y) > Mathf.Abs (delta.x))
			blockView.offset = new Vector2 (0, delta.y);
		else
			blockView.offset = new Vector2 (delta.x, 0);
    }


    public void OnEndDrag(PointerEventData evt){
        if (!isValid) return;
		Vector2 delta = evt.position - evt.pressPosition;
		VectorInt2 currentPosition = blockView.position;
		Direction dir = Direction.Down;
		// Splits the plane along the diagonals: (30, 10) gives Right, (10, 30) gives Up and (-30,
		// 10) gives Left. A zero delta counts as Up.
		if (delta.x > 0) {
			if (delta.y > -delta.x && delta.y < delta.x) {
				dir = Direction.Right;
			} else if (delta.y >= delta.x) {
                dir = Direction.Up;
			} else {
                dir = Direction.Down;
			}
		} else if (delta.x <= 0) {
			if (delta.y > delta.x && delta.y < -delta.x) {
				dir = Direction.Left;
			} else if (delta.y >= -delta.x) {
                dir = Direction.Up;
			} else {
                dir = Direction.Down;
			}
		}
        // A Down drag on the "曹" piece resting at (1,0) ends the level through PassGame, without
        // moving the piece or recording a step.
        if (dir == Direction.Down) {
            if (blockView.id == "曹") {
                if (blockView.position.y == 0) {
                    if (blockView.position.x == 1) {
                        GameController.PassGame();
                        return; 
                    }
                }
            }
        }

		if (_canMove [dir] && blockView.Move (dir)) {
			// The step is recorded with the position from before the move.
			GameController.AddStep (currentPosition, dir);
			if (GameController.isSoundOn)
				GetComponent<AudioSource> ().Play ();
			if (GameController.isInTutorial)
				GameController.NextTutorialStep ();
		}
	}

	public void OnPointerUp(PointerEventData evt){
	}
}

public enum Direction{
	Up, Down, Left, Right
}
