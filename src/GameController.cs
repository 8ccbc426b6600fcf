using System;
using UnityEngine;

/// <summary>
/// The game's state: the settings and progress kept in PlayerPrefs, the level being played with its
/// steps, the tutorial, and the replay being watched.
/// </summary>
public static class GameController
{
	public const string FREE_VERSION_DOWNLOAD_URL = "https://example.com/download";
	public const string iOSDownloadUrl = "https://example.com/download/ios";

	public static event Action<int> onStepUpdate;
	public static event Action onLevelPass;

	static int _tutorialStep;
	static MapSave _ownSave;
	static int _ownIndex;

	public static bool isSoundOn {
		get { return PlayerPrefs.GetInt ("sound", 1) == 1; }
		set { PlayerPrefs.SetInt ("sound", value ? 1 : 0); }
	}

	public static int openCount {
		get { return PlayerPrefs.GetInt ("openCount"); }
		set { PlayerPrefs.SetInt ("openCount", value); }
	}

	public static string userName {
		get { return PlayerPrefs.GetString ("userName"); }
		set { PlayerPrefs.SetString ("userName", value); }
	}

	/// <summary>
	/// The index of the last unlocked level; the first level is always unlocked.
	/// </summary>
	public static int unlockLevel {
		get { return PlayerPrefs.GetInt ("unlockLevel"); }
		set { PlayerPrefs.SetInt ("unlockLevel", value); }
	}

	/// <summary>
	/// Made once and kept, it tells this player's entries on the leaderboards.
	/// </summary>
	public static string UUID {
		get {
			if (!PlayerPrefs.HasKey ("uuid"))
				PlayerPrefs.SetString ("uuid", Guid.NewGuid ().ToString ("N"));
			return PlayerPrefs.GetString ("uuid");
		}
	}

	public static MapSave currentSave { get; private set; }
	public static int currentSaveIndex { get; private set; }
	public static int currentSaveID { get { return currentSave.id; } }
	public static int currentStep { get { return currentSave == null ? 0 : currentSave.mergedStep; } }
	public static int bestStep { get { return currentSave == null ? 0 : GetBestStep (currentSaveID); } }

	public static int GetBestStep(int id){
		return PlayerPrefs.GetInt ("best_" + id);
	}

	/// <summary>
	/// A level passed before opens as it was won: its kept moves played on its start.
	/// </summary>
	public static void LoadLevel(int index){
		isReplayMode = false;
		currentSaveIndex = index;
		Refresh ();
		if (!PlayerPrefs.HasKey ("best_" + currentSaveID))
			return;
		currentSave.record = KeptRecord (currentSaveID);
		CharacterManager.Initilize (currentSave);
		foreach (var step in currentSave.record.steps)
			CharacterManager.FindByPosition (step.from).Move (step.dir);
		RaiseStepUpdate ();
	}

	static GameRecord KeptRecord(int id){
		var record = new GameRecord ();
		record.Decode (PlayerPrefs.GetString ("replay_" + id));
		record.completed = true;
		return record;
	}

	/// <summary>
	/// The current level back at its start, with no steps.
	/// </summary>
	public static void Refresh(){
		currentSave = MapSaveManager.Create (currentSaveIndex);
		_tutorialStep = 0;
		RaiseStepUpdate ();
	}

	static void RaiseStepUpdate(){
		if (onStepUpdate != null)
			onStepUpdate (currentStep);
	}

	public static void AddStep(VectorInt2 from, Direction dir){
		currentSave.record.Add (from, dir);
		RaiseStepUpdate ();
	}

	/// <summary>
	/// Keeps the level as completed, with its best step count and those winning moves, and unlocks
	/// the next level.
	/// </summary>
	public static void PassGame(){
		var record = currentSave.record;
		record.completed = true;
		if (!PlayerPrefs.HasKey ("best_" + currentSaveID) || record.mergedStepCount < bestStep) {
			PlayerPrefs.SetInt ("best_" + currentSaveID, record.mergedStepCount);
			PlayerPrefs.SetString ("replay_" + currentSaveID, record.Encode ());
		}
		unlockLevel = Math.Min (Math.Max (unlockLevel, currentSaveIndex + 1), MapSaveManager.count - 1);
		if (onLevelPass != null)
			onLevelPass ();
	}

	/// <summary>
	/// The first level teaches TutorialData's steps, until it is passed.
	/// </summary>
	public static bool isInTutorial {
		get { return currentSaveIndex == 0 && !isReplayMode && !currentSave.record.completed; }
	}

	public static Direction currentTutorialDir { get { return TutorialData.steps [_tutorialStep].dir; } }

	/// <summary>
	/// The piece standing at the next step's from.
	/// </summary>
	public static Character currentTutorialChara {
		get { return CharacterManager.FindByPosition (TutorialData.steps [_tutorialStep].from); }
	}

	public static void NextTutorialStep(){
		_tutorialStep++;
	}

	public static bool isReplayMode { get; private set; }
	public static string replayUserName { get; private set; }
	public static GameReplay replay { get; private set; }

	/// <summary>
	/// The player's own kept moves of that level.
	/// </summary>
	public static void LoadReplay(int index){
		LoadReplay (new GameReplay (KeptRecord (MapSaveManager.Create (index).id)), index, userName);
	}

	/// <summary>
	/// The replay gets a board of its own; the player's game is put aside until ExitReplay.
	/// </summary>
	public static void LoadReplay(GameReplay replay, int levelIndex, string name){
		if (!isReplayMode) {
			_ownSave = currentSave;
			_ownIndex = currentSaveIndex;
		}
		isReplayMode = true;
		GameController.replay = replay;
		replayUserName = name;
		currentSaveIndex = levelIndex;
		currentSave = MapSaveManager.Create (levelIndex);
	}

	public static void ExitReplay(){
		if (!isReplayMode)
			return;
		isReplayMode = false;
		currentSave = _ownSave;
		currentSaveIndex = _ownIndex;
		RaiseStepUpdate ();
	}

	/// <summary>
	/// Posts this level's best step count, with its moves, to the level's leaderboard.
	/// </summary>
	public static CloudSocial.Request PostLevelReplay(){
		return CloudSocial.PostScore (UIPageRank.KEY_Level + currentSaveID, UUID, userName, bestStep, true,
			PlayerPrefs.GetString ("replay_" + currentSaveID));
	}
}
