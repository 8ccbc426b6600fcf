/*
 * A leaderboard button, hidden in Awake until ApplicationView's sign-in succeeds. A click reports
 * GameController.unlockLevel as the score, signing in first if needed, and opens the leaderboard
 * only after the report succeeds.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class GameCenterButton : MonoBehaviour {
    const string _rankID = "grp.Klotski_TotalPass";
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            ToLeaderboard();
        });
        gameObject.SetActive(false);
    }

    private void ToLeaderboard()
    {

        if (Social.Active.localUser.authenticated)
        {
            Social.ReportScore(GameController.unlockLevel, _rankID, success =>
            {
                if (success)
                    Social.ShowLeaderboardUI();
            });
        }
        else
        {
            Social.Active.localUser.Authenticate(authenticated =>
            {
                if (authenticated)
                {
                    Social.ReportScore(GameController.unlockLevel, _rankID, success =>
                    {
                        if (success)
                            Social.ShowLeaderboardUI();
                    });
                }
            });
        }
    }
}
