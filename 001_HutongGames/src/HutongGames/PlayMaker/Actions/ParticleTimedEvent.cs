/*
 * Watches a particle system each update and finishes once its playback time reaches the set value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.SendMessage)]
	[Tooltip("Observes a Particle System and calls the corresponding event when the playback time reaches the set value.")]
	public class ParticleTimedEvent : FsmStateAction
	{
		[RequiredField]
		public FsmFloat time;
		public FsmEvent finishEvent;
		
		public ParticleSystem observedParticle;
		
		private bool eventCalled;

		public override void Reset()
		{
			// Editor default threshold of 1 with no event.
			time = 1f;
			finishEvent = null;
			
			eventCalled = false;
		}

		public override void OnEnter()
		{
			eventCalled = false;
		}
		
		public override void OnUpdate()
		{
			// Runs each update while eventCalled is false and the playback time is at or past the
			// threshold. With time 1, a system at 1.0 passes.
			if ((!eventCalled) && (observedParticle.time >= time.Value))
			{
				Finish();
		
				if (finishEvent != null)
				{
					Fsm.Event(finishEvent);
				}
			}
		}
	}
}
