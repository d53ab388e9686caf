/*
 * The picture a tutorial step shows in TutorialReaperGUI; each value indexes that GUI's table of
 * animation frames, so the order follows the table.
 */

public enum TutorialStepImage
{
	None,
	IdleShake,
	IdleTap,
	Tap,
	ShakeFinger,
	RepeatTap,
	AdrenalineBar
}
