/*
 * An object a pool hands out again and again; Reset puts it back into its starting state.
 */
public interface Poolable
{
	void Reset();
}
