/*
 * Helpers for the managed heap. Preallocate grows the heap up front by allocating the given number
 * of megabytes in small blocks and dropping them again, so that later allocations during play find
 * free heap instead of making the collector grow it. DoGC runs a full collection.
 */
using UnityEngine;

public class MemoryUtils
{
	const int BLOCK_SIZE = 1024;
	const int BLOCKS_PER_MEGABYTE = 1024 * 1024 / BLOCK_SIZE;

	public static void Preallocate(int megabytes)
	{
		if (megabytes <= 0)
		{
			return;
		}

		object[] blocks = new object[megabytes * BLOCKS_PER_MEGABYTE];
		for (int i = 0; i < blocks.Length; i++)
		{
			blocks[i] = new byte[BLOCK_SIZE];
		}

		// Dropping every reference before collecting leaves the grown heap empty for the game.
		blocks = null;
		DoGC();
	}

	public static void DoGC()
	{
		System.GC.Collect();
	}
}
