/*
 * Runs the end-of-game reporting once the state is entered. It reports achievements that depend on
 * deaths and play time, and a leaderboard score if a user is signed in. It also sends analytics
 * counters.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.SendMessage)]
	[Tooltip("Script events that should be executed when the game is finished")]
	public class GameFinished : FsmStateAction
	{
		public override void OnEnter() 
		{
			// Up to three deaths still count for this achievement.
			if(DieSkill.TotalDeaths <= 3)
			{
				Achievements.Report(Achievements.Achievement.FinishNoDeath);
			}
			
			if (MainFlow.TotalPlayTime < 120)
			{
				Achievements.Report(Achievements.Achievement.FinishQuickly);
			}
			
			// Scores are reported only for an authenticated local user; the callback only logs
			// whether the report succeeded.
			if (Social.localUser.authenticated)
			{
				Social.ReportScore(MainFlow.TotalPlayTime, "TimeTestBoard", x => {
						Debug.Log(x ? "Reported Successfully" : "Could not report");
				});
			}
			
			Analytics.ReportState(Analytics.Counters.PlaytimeForCompletition, (float)MainFlow.TotalPlayTime, "Value");

			Analytics.ReportState(Analytics.Counters.GameCompleted);
			
			// The completion count is set equal to the start count and is not incremented.
			MainFlow.TimesCompleted = MainFlow.TimesStarted;
			Analytics.ReportState(Analytics.Counters.TimesCompleted, (float)MainFlow.TimesCompleted, "Value");
		}
	}
}
