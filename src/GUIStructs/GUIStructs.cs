/*
 * The namespace of the GUI's plain data structures. PlayerInventory opens it, but nothing of it
 * is used by the game's code now, so it declares no type.
 */
namespace GUIStructs
{
}
