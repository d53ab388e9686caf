/*
 * Raised by a page slider when its current page changes: the new page number and page object.
 */
using UnityEngine;

public class GUI3DOnPageChange
{
	public GUI3DInteractiveObject Target;
	public int PageNum;
	public GUI3DObject Page;
}
