/*
 * A leaderboard page with a global board and a per-level board, shown eight rows at a time from
 * CloudSocial. Show plays a rotate-in tween. When RankController.forceUpdate is set, it resets to
 * the first page, posts the player's result and then loads that page. The paging buttons are
 * disabled during each request and re-enabled from the total count once rows arrive. Clicking a
 * level row that has a stored replay downloads it and opens the replay page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using UAnimation;

public class UIPageRank : MonoBehaviour
{
	/// <summary>
	/// Board name for the global ranking; each level board uses KEY_Level followed by the level ID.
	/// </summary>
	const string KEY = "A_5_KL_998";
	public const string KEY_Level = "A_5_KL_Level_";
	/// <summary>
	/// Rows per page, so page n covers ranks n*8+1 through n*8+8.
	/// </summary>
	const int PageLength = 8;

	[SerializeField]
	private GameObject BG;
	
	[SerializeField]
	private GameObject _contentGlobal;
	[SerializeField]
	private GameObject _contentLevel;

	[SerializeField]
	private VerticalLayoutGroup _globalLayout;

	[SerializeField]
	private VerticalLayoutGroup _levelLayout;

	[SerializeField]
	private Button _nextPage;

	[SerializeField]
	private Button _prePage;

	private int _pageIndex = 0;

	/// <summary>
	/// Keeps its last value until a response updates it. A value of zero is treated as being on the
	/// last page.
	/// </summary>
	private int _totalPage = 1;

	public void Show()
	{
		CloudSocial.debugOn = true;

		// Starts flipped 90 degrees on X and rotates flat over half a second.
		BG.transform.localRotation = Quaternion.Euler (90f,0,0);

		Tween.Make (BG).RotateTo (new Vector3 (0, 0, 0)).Duration (0.5f).Ease (CustomEase.GetEaseFunc ("curve_scale")).Go ();

		// Without forceUpdate, the existing rows and page index stay as they were.
		if (RankController.forceUpdate)
		{
			_pageIndex = 0;

			_contentGlobal.SetActive(RankController.isGlobalMode);
			_contentLevel.SetActive(!RankController.isGlobalMode);

			if (RankController.isGlobalMode)
			{
				StartCoroutine(PostGlobal());
			}
			else
			{
				StartCoroutine(PostLevel());
			}
			RankController.forceUpdate = false;
		}
	}

	bool isFirstPage
	{
		get {
			return _pageIndex == 0;
		}
	}

	bool isLastPage
	{
		get {
			// An empty board has zero pages, and this case counts the first page as the last one
			// so NextPage does nothing.
			if (_totalPage == 0)
			{
				return true;
			}

			return _pageIndex == _totalPage - 1;
		}
	}

	public void NextPage()
	{
		// NextPage and PrePage move the index first and then reload that page for the current
		// mode.
		if (isLastPage)
		{
			return;
		}

		if (RankController.isGlobalMode)
		{ 
			RefreshGlobal (++_pageIndex);
		}
		else
		{
			RefreshLevel(++_pageIndex);
		}
	}

	public void PrePage()
	{
		if (isFirstPage)
		{
			return;
		}

		if (RankController.isGlobalMode)
		{ 
			RefreshGlobal (--_pageIndex);
		}
		else
		{
			RefreshLevel(--_pageIndex);
		}
	}

	IEnumerator PostGlobal()
	{
		DisableButtons ();

		foreach (Transform child in _globalLayout.transform)
		{ 
			Destroy(child.gameObject);
		}

		// Posts unlockLevel + 1 as the player's global score before any page is read.
		var postReq = CloudSocial.PostScore (KEY, 
			GameController.UUID, 
			GameController.userName, 
			GameController.unlockLevel + 1, 
			false, 
			null);
		yield return postReq;

		// On failure the list stays empty and both paging buttons stay disabled.
		if (!postReq.success)
		{
			Debug.LogError(postReq.error);
			yield break;
		}

		RefreshGlobal (_pageIndex);
	}

	void RefreshGlobal(int pageIndex)
	{
		DisableButtons ();

		foreach (Transform child in _globalLayout.transform)
		{ 
			Destroy(child.gameObject);
		}

		StartCoroutine (_RefreshGlobal (pageIndex));
	}

	void DisableButtons()
	{
		_prePage.interactable = false;
		_nextPage.interactable = false;
	}

	IEnumerator _RefreshGlobal(int pageIndex)
	{
		// Ranks are one-based: page 0 requests 1 to 8, and page 2 requests 17 to 24.
		int from = pageIndex * PageLength + 1;
		int to = from + PageLength - 1;



		var rankReq = CloudSocial.RequestRank (KEY, from, to);
		yield return rankReq;

		if (!rankReq.success)
		{
			yield break;
		}

		// A row's rank comes from its position, so the third item on page 1 gets 9 + 2 = 11.
		int index = 0;
		bool gotSelf = false;
		foreach (var item in rankReq.items)
		{
			CreateGlobalItem(from + (index++), item);

			if (item.uuid == GameController.UUID)
			{
				gotSelf = true;
			}
		}

		// If the player is not among this page's rows, an extra row is appended with the player's
		// own rank and score taken from the response.
		if (!gotSelf)
		{
			CloudSocial.RankItem it = new CloudSocial.RankItem ();
			it.name = rankReq.user.name;
			it.score = rankReq.user.score;
			it.uuid = GameController.UUID;
			it.hasExtra = 0;

			this.CreateGlobalItem(rankReq.user.rank, it);
		}

		// For example, 17 entries give ceil(17 / 8) = 3 pages, and 0 entries give 0 pages.
		_totalPage = Mathf.CeilToInt(rankReq.totalCount * 1f / PageLength);

		_nextPage.interactable = !isLastPage;
		_prePage.interactable = !isFirstPage;
	}

	IEnumerator PostLevel()
	{
		DisableButtons ();

		foreach (Transform child in _levelLayout.transform)
		{ 
			Destroy(child.gameObject);
		}

		// Waits for the level result to be posted before requesting the page.
		yield return GameController.PostLevelReplay ();

		RefreshLevel (_pageIndex);

	}

	public void RefreshLevel(int pageIndex)
	{
		StartCoroutine(_RefreshLevel(pageIndex));
	}

	/// <summary>
	/// Unlike the global board, this one does not append the player when they are missing from the
	/// page.
	/// </summary>
	System.Collections.IEnumerator _RefreshLevel(int pageIndex)
	{
		DisableButtons ();

		foreach (Transform child in _levelLayout.transform)
		{ 
			Destroy(child.gameObject);
		}

		int from = pageIndex * PageLength + 1;
		int to = from + PageLength - 1;
		
		var rankReq = CloudSocial.RequestRank (KEY_Level + RankController.ID, from, to);
		yield return rankReq;
		
		if (!rankReq.success)
		{
			Debug.LogError("Error to get rank");
			yield break;
		}
		
		int index = 0;
		foreach (var item in rankReq.items)
		{
			CreateLevelItem(from + (index ++), item);
		}

		_totalPage = Mathf.CeilToInt(rankReq.totalCount * 1f / PageLength);

		_nextPage.interactable = !isLastPage;
		_prePage.interactable = !isFirstPage;
	}

	void CreateGlobalItem(int index, CloudSocial.RankItem dataItem)
	{
		var item = Resources.Load<RankItem> ("Prefabs/RankItem");
		var inst = Instantiate<RankItem> (item);

		inst.transform.SetParent (_globalLayout.transform, false);

		inst.rank = index;
		inst.userName = dataItem.name;
		// The score arrives as a string and is parsed here; int.Parse throws on text that is not a
		// number.
		inst.score = int.Parse (dataItem.score);

		inst.isMe = dataItem.uuid == GameController.UUID;
	}

	void CreateLevelItem(int index, CloudSocial.RankItem dataItem)
	{
		var item = Resources.Load<LevelRankItem> ("Prefabs/LevelRankItem");
		var inst = Instantiate<LevelRankItem> (item);
		
		inst.transform.SetParent (_levelLayout.transform, false);
		
		inst.rank = index;
		inst.userName = dataItem.name;
		inst.score = int.Parse (dataItem.score);

		inst.isMe = dataItem.uuid == GameController.UUID;
		// A click downloads the row's stored replay string, decodes it into a GameRecord and loads
		// it as a replay of RankController's level, shown under the row's user name.
		inst.onClick.AddListener (() => {

			LoadingView.Show();

			var req = CloudSocial.RequestExtra(dataItem.id, (replayStr)=>{

				LoadingView.Hide();

				if (replayStr == null)
				{
					Debug.LogError("No extra!");
					return;
				}

				// Ignores the result if the page closed meanwhile.
				if (!gameObject.activeInHierarchy)
				{
					return;
				}

				var record = new GameRecord();
				record.Decode(replayStr);

				var replay = new GameReplay(record);

				var levelIndex = MapSaveManager.ID2Index(RankController.ID);
				GameController.LoadReplay(replay, levelIndex, dataItem.name);
				
				UISceneManager.current.ToPage ("PageReplay");

			});

			// Request errors are logged here, apart from the result callback.
			req.onCompleted += ()=>{
				if (!req.success)
					Debug.LogError(req.error);
			};

		});

		// Only rows whose hasExtra equals 1 can be clicked.
		inst.clickable = dataItem.hasExtra == 1;
	}

	public void Hide()
	{
		// Rotates back to 90 degrees on X over half a second; the page itself stays active.
		Tween.Make (BG).RotateTo (new Vector3 (90f, 0, 0)).Duration (0.5f).Ease (CustomEase.GetEaseFunc ("page_rotate_Ease")).Go ();
	}

}
