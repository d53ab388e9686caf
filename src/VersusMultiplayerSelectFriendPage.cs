/*
 * Binds the pooled page base to VersusFriendData rows, with no added behavior.
 */
using UnityEngine;

public class VersusMultiplayerSelectFriendPage : GUI3DPooledPage<VersusFriendData, VersusMultiplayerSelectFriendPage>
{
}
