/*
 * Draws one board piece as a UI Image bound to a Character model, with grid coordinates mapped to
 * anchored pixels at BlockSize per cell. Move updates the model first and, on success, queues the
 * new cell. A coroutine started in OnEnable then animates through the queue in order. Drag
 * previews shift the image through offset without touching the model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlockView : MonoBehaviour {
	public const int BlockSize = 220;
	Character _character;
	Image _image;
	VectorInt2 _size;
	List<VectorInt2> _targetPositionList = new List<VectorInt2>();
    static Color[] _colors = new Color[]{Color.red, Color.green, Color.blue, Color.yellow, Color.cyan, Color.white, Color.grey};

    public Character character{ get{ return _character; } }

	public void Bind(Character c){
		_character = c;
		position = c.position;
		size = c.size;
	}

	void OnEnable(){
		StartCoroutine (_Update ());
	}
		

    public bool CanMove(Direction dir) {
        switch (dir) {
            case Direction.Down:return _character.canMoveDown;
            case Direction.Up:return _character.canMoveUp;
            case Direction.Left:return _character.canMoveLeft;
            case Direction.Right:return _character.canMoveRight;
        }
        return false;
    }

    /// <summary>
    /// An ID below 6 picks a general sprite prefixed by shape: a size (1,2) piece with ID 3 loads
    /// "avatar_v_3", and a square one loads "avatar_3". Otherwise soilderID picks the soldier
    /// sprite.
    /// </summary>
    public void SetAvatarID(int ID, int soilderID) {
        if (ID < 6) {
            var path = "avatar_";
            if (size.x > size.y) {
                path += "h_";
            } else if (size.x < size.y) {
                path += "v_";
            }
            image.sprite = Resources.Load<Sprite>(path + ID);
        } else {
            image.sprite = Resources.Load<Sprite>("avatar_s_" + soilderID);
        }
    }
        
	Image image{
		get{ 
			if (_image == null)
				_image = GetComponent<Image> ();
			return _image;
		}
	}

	public VectorInt2 size{ 
		get{ return _size; }
		set{ 
			_size = value;
			// Five pixels are trimmed so neighbouring pieces show a gap: size (2,1) gives 435 x
			// 215.
			image.rectTransform.sizeDelta = new Vector2(BlockSize * value.x, BlockSize * value.y) - new Vector2(5, 5);
		}
	}

	public VectorInt2 position{ 
        // The getter reads the model, so it reflects a Move at once, even while the animation is
        // still running.
        get { return _character.position; }
        private set { 
            var block = transform as RectTransform;
			block.anchoredPosition = new Vector2 (value.x * BlockSize, value.y * BlockSize) ;
		}
	}
		
	public Vector2 pixelPosition{ get{ return new Vector2(position.x * BlockSize, position.y * BlockSize); } }

	public Vector2 offset{
		set{	
			var block = transform as RectTransform;
			block.anchoredPosition = pixelPosition + value;
		}
	}


    public string id { get { return _character.id; } }

	void PushMovePosition(VectorInt2 position){
		_targetPositionList.Add (position);
	}

	public bool Move(Direction dir){
		var succ = _character.Move (dir);
		if (succ)
			PushMovePosition (_character.position);
		return succ;
	}
		

	IEnumerator _Update(){
		while (true) {
			if (_targetPositionList.Count == 0) {
				yield return null;
				continue;
			}
			var position = _targetPositionList [0];
			var targetPixelPosition = new Vector2 (position.x * BlockSize, position.y * BlockSize);
			_targetPositionList.RemoveAt (0);
			// Time scales with distance at 0.2 s per cell, so a 220-pixel move takes 0.2 s. A zero
			// distance still gets 0.01 s.
			var duration = (targetPixelPosition - (transform as RectTransform).anchoredPosition).magnitude*0.2f/BlockSize;
			if (duration <= 0)
				duration = 0.01f;
			var tween = UAnimation.TweenExt.AnchorTo (UAnimation.Tween.Make (gameObject), new Vector3 (targetPixelPosition.x, targetPixelPosition.y, 0)).Duration (duration).Go ();
			while (tween != null) {
				yield return null;
			}
		}
	}
}
