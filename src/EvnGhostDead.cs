/*
 * Ghost avatar's death event, which never fires.
 */
using UnityEngine;

public class EvnGhostDead : IEvent
{
    public EvnGhostDead(): base(EventCode.EVN_DEAD) {}

    public override bool Check() {
        return false;
    }
}
