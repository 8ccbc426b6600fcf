using UnityEngine;
using System.Collections.Generic;

public class GameBox : MonoBehaviour {
    [SerializeField] RectTransform _panel;
	[SerializeField] GameModeUI _gameModeUI;
	[SerializeField] ReplayModeUI _replayModeUI;
    [SerializeField] UIStep _uiStep;
	[SerializeField] ToReplayButton _replayButton;
    [SerializeField] GameObject _passMask;
    int _index;
	bool _replayMode;
    Dictionary<Character, BlockView> _dict = new Dictionary<Character, BlockView>();

	void OnEnable(){
		GameController.onLevelPass += OnLeavePass;
	}


	/// <summary>
	/// Whenever a level is passed, the pass mask blocks further play.
	/// </summary>
	void OnLeavePass(){
		_passMask.SetActive (true);
	}

	void OnDisable(){
		GameController.onLevelPass -= OnLeavePass;
	}

    public bool replayMode {
        set { 
            _replayModeUI.gameObject.SetActive (value);
            _gameModeUI.gameObject.SetActive (!value);
        }
    }

	public void Refresh(){
		GameController.Refresh ();
		LoadLevel (GameController.currentSave, _replayMode);
	}


    public BlockView FindBlockView(Character c) {
        return _dict[c];
    }

	/// <summary>
	/// The character model must be rebuilt before the old views are destroyed and new ones bound to
	/// it.
	/// </summary>
	public void LoadLevel(MapSave save, bool replayMode){
		_passMask.SetActive (false);
		_replayMode = replayMode;
		CharacterManager.Initilize (save);
        foreach (Transform t in _panel) {
            // Destroy runs at frame end, so old and new block views briefly coexist.
            Destroy(t.gameObject);
        }
        _uiStep.step = save.mergedStep;
        var count = CharacterManager.count;
        int soldierIDCreator = 0; 
        _dict.Clear();
		for (int i = 0; i < count; i++) {
            var character = CharacterManager.GetCharacter(i);

            var view = Instantiate<BlockView> (Resources.Load<BlockView>("block"));

            // Replay boards get no touch handler, so they cannot be dragged.
            if (!replayMode)
                view.gameObject.AddComponent<BlockViewTouch> ();
            
            view.transform.SetParent (_panel, false);
			view.Bind(character);
            view.SetAvatarID(CharacterManager.Name2Index(character.id), 0);
            if (character.id == "兵")
                soldierIDCreator++;
            _dict.Add(character, view);
		}

		if (replayMode) {
			_replayModeUI.title = save.title;
			_replayModeUI.from = GameController.replayUserName;
		} else {
			_gameModeUI.title = save.title;
			_gameModeUI.isReplayVisible = save.hasReplay;
		}

		// A level already completed opens with the pass mask shown.
		_passMask.SetActive (GameController.currentSave.record.completed);
	}
		
}
