/*
 * Declares an empty internal class named Fsm in the skills namespace; it has no members.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace Assets.Scripts.Player.Triggers___Actions.Playmaker_Actions.Skills
{
    internal class Fsm
    {
    }
}
