/* x */
using UnityEngine;

public class NpcStateMachine : AvatarStateMachine
{
}
