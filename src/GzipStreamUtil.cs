/*
 * Readies the gzip library (SharpZipLib) that packs the GameData. The library reads and writes
 * names and headers in legacy code pages (437 for zip entries, Latin-1 for gzip headers), and this
 * runtime has the legacy ones only once the code pages provider is registered; Init registers it,
 * once, before the first GameData packs or unpacks anything.
 */
using System.Text;

public class GzipStreamUtil
{
	private static bool initialized = false;

	public static void Init()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;

		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
	}
}
