// Stands in for the social plugin (leaderboards, achievements, Facebook sharing): keeps the best score per leaderboard and the achievements reported.
using System;
using System.Collections.Generic;

public enum eSocialAdapter
{
	Facebook
}

public class SocialManager
{
	public Action<eSocialAdapter> OnShared;
	public Action<eSocialAdapter, string> OnShareFailed;

	public Dictionary<eLeaderboard, int> scores = new Dictionary<eLeaderboard, int>();
	public Dictionary<eAchievement, float> achievements = new Dictionary<eAchievement, float>();

	public void SubmitScore(eLeaderboard leaderboard, int score)
	{
		int best;
		if (!scores.TryGetValue(leaderboard, out best) || score > best)
			scores[leaderboard] = score;
	}

	public void ReportAchievement(eAchievement achievement, float progress)
	{
		achievements[achievement] = progress;
	}
}
