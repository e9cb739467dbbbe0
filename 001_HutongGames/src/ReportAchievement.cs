/*
 * Reports progress on the chosen achievement when entered, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("_Caltalor")]
[Tooltip("Report Achievement Progress")]
public class ReportAchievement : FsmStateAction 
{
	public Achievements.Achievement Achievement;
	/// <summary>
	/// Full progress is 100 unless the FSM value says otherwise.
	/// </summary>
	public FsmFloat Progress = 100f;
	
	public override void OnEnter() 
	{
		Achievements.Report(Achievement, Progress.Value);
		
		Finish();
	}
}
