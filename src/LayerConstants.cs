/// <summary>
/// Layer indices and bitmasks for physics queries. Each mask sets bit 1 &lt;&lt; layer for every
/// layer it includes. The ALL_EXCEPT masks are bitwise complements, so every other layer stays set,
/// including unnamed ones. Example: LAYER_CHUNK_AND_PLATFORM_MASK is (1 &lt;&lt; 11) | (1 &lt;&lt;
/// 13) = 2048 + 8192 = 10240.
/// </summary>
public class LayerConstants
{
  public const int LAYER_DEFAULT					= 0;
  public const int LAYER_GUI						= 9;
  public const int LAYER_CHUNK					= 11;
  public const int LAYER_PLAYER					= 12;
  public const int LAYER_PLATFORM					= 13;
  public const int LAYER_PICKUPS					= 14;
  public const int LAYER_DAMAGE					= 15;
  public const int LAYER_NPC						= 16;
  public const int LAYER_REFLECTION				= 17;
  public const int LAYER_PLAYER_RAGDOLL_TEST	    = 20;
  public const int LAYER_COLLIDER_ENABLER			= 22;
	
  public const int LAYER_CHUNK_MASK						= 1 << LAYER_CHUNK;
  public const int LAYER_CHUNK_AND_OBSTACLES_MASK			= (1 << LAYER_DEFAULT) | (1 << LAYER_CHUNK) | (1 << LAYER_DAMAGE);
  public const int LAYER_CHUNK_AND_PLATFORM_MASK			= (1 << LAYER_CHUNK) | (1 << LAYER_PLATFORM);
  public const int LAYER_ALL_EXCEPT_CHUNK_AND_PLATFORM_MASK= ~(1 << LAYER_CHUNK | 1 << LAYER_PLATFORM);
  public const int LAYER_ALL_EXCEPT_CHUNK_MASK			= ~(1 << LAYER_CHUNK);
  public const int LAYER_ALL_EXCEPT_PLAYER				= ~(1 << LAYER_PLAYER);
  public const int LAYER_ALL_EXCEPT_CHUNK_AND_PICKUPS_MASK= ~((1 << LAYER_CHUNK) | (1 << LAYER_PICKUPS));
  public const int LAYER_PLAYER_AND_NPC_MASK				= (1 << LAYER_PLAYER) | (1 << LAYER_NPC);
  public const int LAYER_NPC_MASK							= (1 << LAYER_NPC);
}
