using Services;

/// <summary>
/// Leaderboards and achievements through the game services.
/// </summary>
public class SocialManager
{
	public void ShowLeaderboards()
	{
		GameServices.ShowLeaderboards();
	}

	public void SubmitScore(eLeaderboard board, int score)
	{
		GameServices.SubmitScore(board.ToString(), score);
	}

	public void ReportAchievement(eAchievement achievement)
	{
		GameServices.UnlockAchievement(achievement.ToString());
	}
}
