/*
 * Drives a character's death sequence from a Unity component that becomes the static instance once
 * Initialize runs. Initialize caches the scrolling camera's clear flags and reads the camera
 * switch time from configuration. StartDieProcess adds a flight or normal death component and runs
 * it. The state methods track separate father and son progress through DyingState.
 */
using System;
using Renronex;

using UnityEngine;




	public class DeathManager:MonoBehaviour
	{
		[NonSerialized]
		public CameraClearFlags cameraClearFlags;

		public enum		DyingState
		{
			Alive = 0,
			Disappear,
			Reaction,
			FadeOut,
			Rollback,
			FadeIn
		}
		private DyingState fatherDyingState = DyingState.Alive;
		private DyingState sonDyingState = DyingState.Alive;
		
		public Transform dieParticles;

		public float timeToFadeIn = .5f;
		public float particlesDuration = .5f;
		public float timeToSwitchCamera = .5f;

		public bool DyingProcessStarted = false;

		private static DeathManager instance = null;
		
		public static DeathManager GetInstance()
		{
			return instance;
		}
		
		public bool Initialize()
		{
			instance = this;
			
			cameraClearFlags = CameraController.GetInstance().GetCameraScrolling().GetCamera().clearFlags;

			ConfigurationManager managerConfig = ConfigurationManager.GetInstance();
			ConfigurationManager.ConfigurationName configDeath = ConfigurationManager.ConfigurationName.DeathElement;

			timeToSwitchCamera = (float)managerConfig.GetAttribute(configDeath, "Death","Time to switch camera");

			return true;
		}
		public void StartDieProcess(PlatformerController character, DieSkill characterDieSkill, PlatformerController otherCharacter)
		{
			DyingProcessStarted = true;

			DeathMode controlTempDeath = null;
			// Flight death is chosen only when the character has a flight skill that reports it is
			// flying; otherwise the normal death runs.
			if (character.flightSkill != null && 
			    character.flightSkill.isFlying){

						controlTempDeath = gameObject.AddComponent<FlightDeath>();
			}else{
						controlTempDeath = gameObject.AddComponent<NormalDeath>();
			}

			controlTempDeath.Execute(character,characterDieSkill,otherCharacter,true);
		}

		/// <summary>
		/// A track moves to the requested state only while the other track is below it; otherwise
		/// it resets to Alive and returns false. For example, with son at FadeOut and father asking
		/// for Reaction, father becomes Alive.
		/// </summary>
		public bool UpdateState(bool father, DyingState state)
		{
			if (father)
			{
				fatherDyingState = state;
				if (sonDyingState >= state)
				{
					fatherDyingState = DyingState.Alive;
					return false;
				}
			}
			else
			{
				sonDyingState = state;
				if (fatherDyingState >= state)
				{
					sonDyingState = DyingState.Alive;
					return false;
				}
			}
			return true;
		}

		public void ResetStates()
		{
			fatherDyingState = sonDyingState = DyingState.Alive;
		}

		public DyingState GetState(bool father)
		{
			return father ? fatherDyingState : sonDyingState;
		}


	}
