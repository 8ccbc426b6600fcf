/*
 * Hosts the board for play or replay. LoadLevel rebuilds the pieces from a MapSave, creating one
 * BlockView per Character, with touch handling added only outside replay. In replay mode it then
 * steps through the recorded moves. The box listens for GameController.onLevelPass only while
 * enabled, and the replayMode property switches between the play and replay UI.
 */
using UnityEngine;
using System.Collections;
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
	/// Whenever a level is passed, the pass mask blocks further play and the end page opens over it.
	/// </summary>
	void OnLeavePass(){
		_passMask.SetActive (true);
		UISceneManager.current.ToPageAdditive ("PageEnd");
		UISceneManager.current.currentPage.GetComponent<GamEndView> ().step = GameController.currentStep;
	}

	void OnDisable(){
		GameController.onLevelPass -= OnLeavePass;
		// Leaving the replay page gives the player's own game back.
		if (_replayMode)
			GameController.ExitReplay ();
	}

    public bool replayMode {
        set { 
            _replayMode = value;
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

	public void LoadLevel(MapSave save, bool replayMode){
		_passMask.SetActive (false);
		// Only the flag is stored here; the UI panels switch through the replayMode property.
		_replayMode = replayMode;
		CharacterManager.Initilize (save);
        // Destroy is deferred to the end of the frame, so removing children while iterating over
        // them is allowed.
        foreach (Transform t in _panel) {
            Destroy(t.gameObject);
        }
        _uiStep.step = save.mergedStep;
        var count = CharacterManager.count;
        // Soldiers get successive avatar numbers 0, 1, 2 and so on in list order, while generals
        // use their Name2Index value.
        int soldierIDCreator = 0; 
        _dict.Clear();
		for (int i = 0; i < count; i++) {
            var character = CharacterManager.GetCharacter(i);

            var view = Instantiate<BlockView> (Resources.Load<BlockView>("block"));

            if (!replayMode)
                view.gameObject.AddComponent<BlockViewTouch> ();
            
            view.transform.SetParent (_panel, false);
			view.Bind(character);
            view.SetAvatarID(CharacterManager.Name2Index(character.id), soldierIDCreator);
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

		// This replaces the earlier reset, so a level already completed opens with play blocked.
		_passMask.SetActive (GameController.currentSave.record.completed);

		if (replayMode)
			StartCoroutine (PlayReplay ());
	}

	/// <summary>
	/// Once the intro is over, plays the replay's moves one by one, half a second apart.
	/// </summary>
	IEnumerator PlayReplay(){
		yield return new WaitForSeconds (2.5f);
		var steps = GameController.replay.steps;
		for (_index = 0; _index < steps.Count; _index++) {
			// Each step names its piece by the min corner it started from, which matches
			// FindByPosition. The move is also passed to AddStep, as in live play.
			FindBlockView (CharacterManager.FindByPosition (steps [_index].from)).Move (steps [_index].dir);
			GameController.AddStep (steps [_index].from, steps [_index].dir);
			yield return new WaitForSeconds (0.5f);
		}
	}
		
}
