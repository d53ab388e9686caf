/* How an avatar died: picks the death action, the ragdoll and the gore. */
public enum AvatarDeathType
{
	BluntImpact,
	Cut,
	Impale,
	Explode,
	Electrocuted,
	Acid,
	Lava,
	FallIntoAbyss,
	KilledByReaper,
	KilledByPlayerHit,
	KilledByPlayerSmash
}
