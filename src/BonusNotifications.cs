/*
 * The texts of the bonus notification popup: each value is the numeric key of its line in the
 * "BonusNotifications" localization table, so the order must not change.
 */

public enum BonusNotifications
{
	SoCloseCensorable,
	BonusCensorable,
	HurryUpCensorable,
	LargeBonus,
	RepeatedJetpack,
	RepeatedBonus,
	Jetpack,
	Snowmobile,
	Monster,
	Bird,
	MysteryBox,
	UltraRare,
	FairySave,
	ShieldSave,
	SafetySpringSave
}
