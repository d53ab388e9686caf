/* x */
using UnityEngine;

public class PlayerStateMachine : AvatarStateMachine
{
}
