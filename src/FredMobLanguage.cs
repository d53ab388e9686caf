/*
 * The language the backend writes a mob's texts in when it answers the startup query; DEFAULT
 * lets the backend use its own.
 */
public enum FredMobLanguage
{
	DEFAULT
}
