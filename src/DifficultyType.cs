/*
 * The difficulties of a run, from the first one unlocked to the last.
 */
public enum DifficultyType
{
	Easy,
	Normal,
	Hard,
	Nightmare
}
