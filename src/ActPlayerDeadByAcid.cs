/*
 * Player death under the DEAD_BY_ACID code, otherwise the same as ActPlayerDead.
 */
using UnityEngine;
public class ActPlayerDeadByAcid : ActPlayerDead
{
	public ActPlayerDeadByAcid (Avatar avatar) : base (avatar,ActionCode.DEAD_BY_ACID) {

	}
}
