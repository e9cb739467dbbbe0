/*
 * PlayMaker actions that steer the two player characters, father and son, through static
 * PlatformerController accessors and a few other managers. Several actions do not look the
 * character up directly. Instead they take it from OnCharacterEnterTrigger.LastActiveGameObject on
 * the FSM's own GameObject, so they depend on that trigger having recorded an object first.
 * CharacterRun stays active across frames and gives control back when a follow ends.
 * CheckDistanceBetweenCharacters also keeps running, re-sending an event on every update.
 * OnCharacterSwitch holds an event subscription only between its OnEnter and OnExit. The other
 * actions act once, then either Finish or send a success event.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

    [Tooltip("Enables or disables the ability to control characters")]
    [ActionCategory("_Caltalor Character")]
    public class ActivateCharacterInteraction : FsmStateAction
    {
        [Tooltip("When true you can control, false you cant")]	
        public bool Activate;

        public override void OnEnter()
        {
            // BlockCharacters takes a block flag, so Activate is inverted: Activate true means
            // characters are not blocked.
            PlatformerController.BlockCharacters(!Activate);
            Finish();
        }
    }

    [Tooltip("Enables or disables the ability to switch between characters")]
    [ActionCategory("_Caltalor Character")]
    public class ActivateCharacterSwitch : FsmStateAction
    {
        [Tooltip("When true you can switch, false you cant")]	
        public bool Activate;

        public override void OnEnter()
        {
            // Same inversion as above: allowing switching means clearing the switching block.
            PlatformerController.SetSwitchingBlock(!Activate);
            Finish();
        }
    }


    [Tooltip("Enables or disables the freeze mechanic")]
    [ActionCategory("_Caltalor Character")]
    public class ActivateFreezeMechanic : FsmStateAction
    {
        public bool             Activate;
        [Tooltip("Which character?")] 
        public CharacterType    Target       =   CharacterType.Controlled;

        public override void OnEnter()
        {
            // The character acted on is the last object recorded by the trigger component on this
            // FSM's GameObject, and its FreezeSkill is fetched from that object.
            GameObject			gameObject		=	Fsm.GameObject.GetComponent<OnCharacterEnterTrigger>().LastActiveGameObject;
            FreezeSkill         freezeSkill     =   gameObject.GetComponent<FreezeSkill>();        

            freezeSkill.Activate(Activate);
            Finish();
        }
    }

    [Tooltip("Block follow in one direction.")]
    [ActionCategory("_Caltalor Character")]
    public class BlockFollowCharacterDirection : FsmStateAction
    {
        public bool             Left;
        public bool             Right;
        public bool             Block  = true;
        
        public override void OnEnter()
        {
            GameObject			gameObject		=	Fsm.GameObject.GetComponent<OnCharacterEnterTrigger>().LastActiveGameObject;
            PlatformerController controller    =   gameObject.GetComponent<PlatformerController>();
            
            // If the recorded object has no PlatformerController, the action changes nothing but
            // still finishes.
            if (controller)
            {
                if (Block)
                {
                    // Left selects the left side; in every other case the right-side flag is the
                    // one written, and Block decides whether it is set or cleared.
                    if (Left)
                        controller.followSkill.BlockLeft = true;
                    else
                        controller.followSkill.BlockRight = true;
                }
                else
                {
                    if (Left)
                        controller.followSkill.BlockLeft = false;
                    else
                        controller.followSkill.BlockRight = false;
                }

            }
            Finish();
        }
    }
    
    [Tooltip("Forces the character to run or stop ")]
    [ActionCategory("_Caltalor Character")]
    /// <summary>
    /// Runs Character
    /// </summary>
    public class CharacterRun : FsmStateAction
    {
        public enum Action
        {
            AutoRun,
            AutoRunWithInput,
            Stop
        }

        [Tooltip("What to do? AutoRun will force to run untill we hit Stop, AutoRunWithInput allows the user to stop, Stop stops.")]
        public Action RunAction;
        public Transform TargetPosition;
        [Tooltip("Which character?")] 
        public CharacterType Target       =   CharacterType.Controlled;

        private PlatformerController    character;

        public override void OnEnter()
        {
            // The controller is cached so OnUpdate and stopRunning act on the same character that
            // was chosen on entry.
            character               =   PlatformerController.GetController(Target);
            if (RunAction == Action.Stop)
            {
                // Stop restores control, turns following off and re-enables input, then finishes
                // at once without entering the per-frame check.
                character.SetControllable(true);
                character.isFollowing   =   false;
                InputManager.GetInstance().SetStatus(true);
                Finish();
                return;
            }
            character.SetControllable(false);
            character.isFollowing   =   true;
            // The character is made uncontrollable and follows TargetPosition. Input stays on only
            // in AutoRunWithInput mode, so the player can interrupt that run.
            character.followSkill.SetTarget(TargetPosition);

            // Input stays disabled for AutoRun until stopRunning turns it back on.
            InputManager.GetInstance().SetStatus(RunAction == Action.AutoRunWithInput);
        }

        public override void OnUpdate()
        {
            // The run ends in three cases: the target is reached, another action has pointed
            // followSkill at a different target, or the player presses anything in
            // AutoRunWithInput mode.
            if(character.followSkill.ReachedTarget() || character.followSkill.targetObject != TargetPosition || (RunAction == Action.AutoRunWithInput && InputManager.GetInstance().GotAnyInput()))
            {
                stopRunning();
                Finish();
            }
        }

        private void stopRunning()
        {
            // Control is handed back only when the target was reached or the mode allowed input.
            // If another action replaced the target during a plain AutoRun, the character is left
            // as that action set it.
            if(character.followSkill.ReachedTarget() || RunAction == Action.AutoRunWithInput)
            {
                character.SetControllable(true);
                character.isFollowing   =   false;
                InputManager.GetInstance().SetStatus(true);
            }
        }
    }

    [ActionCategory("_Caltalor Character")]
    public class CharacterShout : FsmStateAction
    {
        public bool Beckon;

        public override void OnEnter()
        {
            // Each missing link in the chain from FSM to character throws a UnityException with
            // its own message, rather than a null-reference error further down.
            if (Fsm == null)
                throw new UnityException("FSM CANNOT BE NULL");
            if (Fsm.GameObject == null)
                throw new UnityException("FSM GAMEOBJECT CANNOT BE NULL");
            if (Fsm.GameObject.GetComponent<OnCharacterEnterTrigger>() == null)
                throw new UnityException("FSM ONCHARACTERENTER COMPONENT CANNOT BE NULL");

            //GET COLLIDER
            GameObject gameObject = Fsm.GameObject.GetComponent<OnCharacterEnterTrigger>().LastActiveGameObject;
            if (gameObject == null)
                throw new UnityException("COLLIDER CANNOT BE NULL");

            PlatformerController platformerController = gameObject.GetComponent<PlatformerController>();
            if (platformerController == null)
                throw new UnityException("CHARACTER CANNOT BE NULL");
            
            if (platformerController)
            {
                // Beckon chooses between the character's two shout kinds.
                if (Beckon)
                    platformerController.Beckon();
                else
                    platformerController.Shout();
                
            }
            
            Finish();
        }
    }

    [Tooltip("Checks for the character being controlled")]
    [ActionCategory("_Caltalor Character")]
    public class CheckControlledCharacter : FsmStateAction
    {
        public FsmEvent SonControlled;
        public FsmEvent FatherControlled;

        public override void OnEnter()
        {
            // Both checks run independently, and whichever characters report IsControlled get
            // their event. No Finish is called here.
            if (PlatformerController.GetFather().IsControlled())
                Fsm.Event(FatherControlled);
            
            if(PlatformerController.GetSon().IsControlled())
                Fsm.Event(SonControlled);
        }
    }


    [ActionCategory("_Caltalor Character")]
    [Tooltip("If the characters distance is greater than specified value return true")]
    public class CheckDistanceBetweenCharacters : FsmStateAction
    {
        [UIHint(UIHint.FsmFloat), Tooltip("maximal distance between characters")]
        public FsmFloat maxDistance;

        [Tooltip("Event triggered if distance is greater than specified value")]
        public FsmEvent successEvent;

        [Tooltip("Event triggered if distance is lower than specified value")]
        public FsmEvent failEvent;

        PlatformerController characterFather;
        PlatformerController characterSon;

        public override void Reset()
        {
            successEvent = null;
            failEvent = null;
        }

        public override void OnEnter()
        {
            characterFather = PlatformerController.GetFather();
            characterSon    = PlatformerController.GetSon();
        }

        public override void OnUpdate()
        {
            // The check runs every frame and sends one of the two events each time. A distance
            // equal to maxDistance counts as the fail case. For example, characters 5 units apart
            // with maxDistance 4 send successEvent.
            if (Vector3.Distance(characterFather.myTransform.position, characterSon.myTransform.position) > maxDistance.Value)
            {
                Fsm.Event(successEvent);		
            }
            else
            { 
                Fsm.Event(failEvent);
            }
        }
    }

    [ActionCategory("_Caltalor Character"), Tooltip("Forces a character to follow another.")]
    public class FollowCharacter : FsmStateAction
    {
        [Tooltip("When son, the son follows father. When father the father follows son. When either the not controlled follows controlled.")]
        public CharacterType FollowCharacterType;

        public override void OnEnter()
        {
            PlatformerController platformerController;

            // Son and Father pick that character as the follower. Any other value picks whichever
            // character is not currently controlled.
            if (FollowCharacterType == CharacterType.Son)
                platformerController = PlatformerController.GetSon();
            else if(FollowCharacterType == CharacterType.Father)
                platformerController = PlatformerController.GetFather();
            else
                platformerController =  PlatformerController.GetOther(PlatformerController.GetControlled());
            
            // The follower is always set to follow the other character's transform, so following
            // one's own transform cannot happen.
            platformerController.SetFollow(true, PlatformerController.GetOther(platformerController).myTransform);
            
            Finish();
        }
    }

    [ActionCategory("_Caltalor Character")]
    public class KillCharacter : FsmStateAction
    {
        public override void OnEnter()
        {
			GameObject gameObject = Fsm.GameObject.GetComponent<OnCharacterEnterTrigger>().LastActiveGameObject;
			
			// Kill enemy
			Enemy enemy = gameObject.GetComponent<Enemy>();
			
			// An Enemy component takes priority. The object is treated as a player character only
			// when there is no Enemy on it.
			if(enemy != null)
			{
				enemy.Die();
			}
			// Kill character
			else
			{
				PlatformerController platformerController = gameObject.GetComponent<PlatformerController>();
				
				if(platformerController)
				{
					// The death is reported with DeathTriggers, then the camera shakes using the
					// settings stored on that character's DieSkill.
					platformerController.OnDeath(DeathReason.DeathTriggers);
					
					CameraShake cameraShake             = CameraShake.GetInstance();
					DieSkill    characterDieSkill       = platformerController.dieSkill;	
					cameraShake.StartShaking(characterDieSkill.ShakeTime, characterDieSkill.ShakeWidth, characterDieSkill.ShakeFrequency, characterDieSkill.ShakeDecay);
				}
			}
		
			Finish();
		}
    }

    [Tooltip("Triggers an action when a character switch occurs")]
    [ActionCategory("_Caltalor Character")]
    public class OnCharacterSwitch : FsmStateAction
    {
        public FsmEvent OnSwitchToFather;
        public FsmEvent OnSwitchToSon;

        public override void OnEnter()
        {
            // The handler is added on entry and removed on exit, so switch events reach this FSM
            // only while the state is active. Without the removal, the delegate would keep sending
            // events after the state was left.
            SwitchSensitiveManager.OnCharacterSwitch += OnCharSwitch;
        }
        public override void OnExit()
        {
            SwitchSensitiveManager.OnCharacterSwitch -= OnCharSwitch;
        }
        private void OnCharSwitch(bool father)
        {
            // The bool from SwitchSensitiveManager is true for the father and false for the son.
            if (father)
                Fsm.Event(OnSwitchToFather);
            else
                Fsm.Event(OnSwitchToSon);
        }
    }

    [Tooltip("Block or unblock camera.")]
    [ActionCategory("_Caltalor Character")]
    public class PlayerCameraSwitchingBlock : FsmStateAction
    {
        [Tooltip("Block or unblock camera")]
        public FsmBool blockSwitchin;

        [Tooltip("Event triggered if finish OnEnter")]
        public FsmEvent successEvent;

		public override void OnEnter ()
		{
            // The bound FsmBool is passed straight through: true blocks switching, false allows
            // it.
            PlatformerController.SetSwitchingBlock(blockSwitchin.Value);
			
			// Completion is signalled through successEvent rather than Finish.
			Fsm.Event(successEvent);
		}
    }

    [ActionCategory("_Caltalor Character")]
    public class StopPushing : FsmStateAction
    {
        public Pushable pushable;

        public float BlockPushingFor    = 5f;
        public float BlockInputFor      = 1f;

        public override void OnEnter()
        {
            // This action always targets the father, whichever character is controlled.
            PlatformerController controller = PlatformerController.GetFather();

            // The father's input is blocked only if he is pushing right now; the pushable object
            // is blocked either way.
            if(controller.GetState() == PlatformerController.State.Push)
            {
                controller.BlockControlFor(BlockInputFor);
            }

            pushable.BlockPushingFor(BlockPushingFor);
            Finish();
        }

    }

    [Tooltip("Switches camera to the other character.")]
    [ActionCategory("_Caltalor Character")]
    public class SwitchPlayerCamera : FsmStateAction
    {
        [Tooltip("Which character it should swith to. When its Either it toggles.")]
        public CharacterType Target;

        [Tooltip("Event triggered if finish OnEnter")]
        public FsmEvent successEvent;

        /// <summary>
        /// undoFreeze arms the delayed release, and elapsedFreezeTime is the countdown in seconds.
        /// </summary>
        private bool  undoFreeze = false;
        private float elapsedFreezeTime   = 1f;

        private void freeze()
        {
            // While the countdown is positive it shrinks by deltaTime each call. Once it drops
            // below zero with undoFreeze set, the flag clears, gestures reset and the Target
            // character regains control. If Target is Either, only the gesture reset happens.
            if (elapsedFreezeTime < 0 && undoFreeze)
            {
                undoFreeze = false;
                GestureManager.GetCurrent().Reset();

                if(Target == CharacterType.Son)
                    PlatformerController.GetSon().SetControllable(true);
                else if(Target == CharacterType.Father)
                    PlatformerController.GetFather().SetControllable(true);
                
            }
            else if(elapsedFreezeTime > 0)
            {
                elapsedFreezeTime -= Time.deltaTime;
            }
        }

        public override void OnEnter ()
        {
            // Control is toggled between the characters unless Target is already controlled.
            if (!((Target == CharacterType.Son && PlatformerController.GetSon().IsControlled()) ||
                  (Target == CharacterType.Father && PlatformerController.GetFather().IsControlled())))
                PlatformerController.SwitchCharactersControl();
            
            // Either never matches the checks above, so that setting always toggles control before
            // the event is sent.
            Fsm.Event(successEvent);
		}
    }

    [Tooltip("Block follow in one direction.")]
    [ActionCategory("_Caltalor Character")]
    public class TriggerShouting : FsmStateAction
    {
        public bool Beckon;

        public override void OnEnter()
        {
            // Like CharacterShout but without its guards: a missing trigger component or recorded
            // object throws, and a missing controller is silently skipped.
            GameObject gameObject = Fsm.GameObject.GetComponent<OnCharacterEnterTrigger>().LastActiveGameObject;
            PlatformerController controller = gameObject.GetComponent<PlatformerController>();

            if (controller)
            {
                if(Beckon)
                    controller.Beckon();
                else
                    controller.Shout();
            }
            Finish();
        }
    }
