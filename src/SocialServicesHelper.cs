/// <summary>
/// Grid's name for the platform reporting that GameCenter does.
/// </summary>
public static class SocialServicesHelper
{
	public static void ReportScoreToLeaderboard(int score, string key)
	{
		GameCenter.ReportScore(score, key);
	}

	/// <summary>
	/// Depth is how many cake levels the best cake stands above the player's level.
	/// </summary>
	public static void CheckAchievementsDepth(int depth)
	{
		GameCenter.ReportAchievement(100, "depth_" + depth);
	}
}
