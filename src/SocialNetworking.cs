/*
 * Keeps a static handle to the scene instance and posts stored scores for a fixed set of levels
 * and boss fights to Unity's Social leaderboards. Start clears the authenticated flag and calls
 * the LateStart hook. A successful authentication callback posts all scores, and each score is
 * read from GameData.
 */
using UnityEngine;

[System.Serializable]
public class SocialNetworking : MonoBehaviour {
	
	[System.NonSerialized]
	public static bool authenticated = false;
	[System.NonSerialized]
	public static SocialNetworking script;
	
	// Use this for initialization
	public virtual void Start () {
		authenticated = false;
		script = this;
		LateStart();
	}
	
	public virtual void LateStart()
	{
	}
	
	public virtual void AuthenticateCallback(bool success)
	{
	    if (success) {
	        PostAllScores();
	    }
	}
	public virtual void LoadFriendsCallback()
	{
	}
	public virtual void LoadAchievementsCallback()
	{
	}
	public virtual void LoadAchievementDescriptionsCallback()
	{
	}
	
	public virtual void PostAllScores()
	{
		PostScore("Level_01");
		PostScore("Level_02");
		PostScore("Level_03");
		PostScore("Level_04");
		PostScore("Level_05");
		PostScore("Level_06");
		PostScore("Bossfight_01");
		PostScore("Bossfight_02");
    }
	public virtual void PostScore(string name)
	{
		long score = GameData.GetScore(name);
		// A score of zero or less is skipped, so an unplayed level posts nothing. The level name
		// also serves as the leaderboard ID.
		if(score>0)ReportScore((long)score, name);
	}
	
	public virtual void ReportScore(long score, string leaderboardID)
	{
		// The success flag from the platform is not passed on; the callback only logs.
		Social.ReportScore(score,leaderboardID,success => ReportScoreCallback());
	}
	public virtual void ReportScoreCallback()
	{
		Debug.Log("Score done");
	}
	
	public virtual void ShowGameCenter()
	{
		Social.ShowLeaderboardUI();
	}
}
