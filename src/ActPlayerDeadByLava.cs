/*
 * Player death under the DEAD_BY_LAVA code, otherwise the same as ActPlayerDead.
 */
using UnityEngine;
public class ActPlayerDeadByLava : ActPlayerDead
{
	public ActPlayerDeadByLava (Avatar avatar) : base (avatar,ActionCode.DEAD_BY_LAVA) {

	}
}
