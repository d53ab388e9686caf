/* 
  RandomUtils
*/

using UnityEngine;

/// <summary>
/// Multiplicative congruential generator: each step sets seed to A times seed modulo M (2^31 − 1),
/// so the whole sequence follows from the seed given to Init.
/// </summary>
public class RandomGenerator
{
    const ulong A = 16807;
    const ulong M = 2147483647;
    ulong originalSeed;
    ulong seed;

    public RandomGenerator()
    {
    }

    /// <summary>
    /// Stores the seed and rewinds to it, so calling Init with the same seed replays the same
    /// sequence.
    /// </summary>
    public void Init(int seed)
    {
        originalSeed = (ulong)seed;
        Reset();
    }

    ulong NextRandom()
    {
        // A seed of zero (or a multiple of M) would stay at zero forever, so start from 1 instead.
        if (seed % M == 0)
        {
            seed = 1;
        }
        // After one step the value is below M, so it always fits a non-negative int.
        seed = (A * seed) % M;
        return seed;
    }

    public void Reset()
    {
        seed = originalSeed;
    }

    public int randomSeed
    {
        get
        {
            return valueInt;
        }
    }

    public int valueInt
    {
        get { return (int)NextRandom(); }
    }

    public float value
    {
        // Scales the draw by 1/M into the range 0 to 1.
        get { return (float)(NextRandom() / (double)M); }
    }

    public float Range(float min, float max)
    {
        return min + value * (max - min);
    }

    public int Range(int min, int max)
    {
        // Truncates toward zero: Range(0, 10) with value 0.57 gives 5.
        return min + (int)(value * (max - min));
    }
}

/// <summary>
/// Replays a table of 10000 values drawn from UnityEngine.Random; Id is the read position.
/// </summary>
public class RandomTable
{
    static float[] randoms;
    static int count;
    static int id;
    static int seed;

    static int RandomCount = 10000;

    public static void Initialize()
    {
        count = RandomCount;
        Seed = UnityEngine.Random.seed;
        id = 0;
    }

    public static int Count
    {
        get { return count; }
    }

    public static int Seed
    {
        get { return seed; }
        set
        {
            seed = value;
            // Reseeds Unity's shared generator as a side effect, then refills the whole table from
            // it and rewinds.
            UnityEngine.Random.seed = seed;
            count = RandomCount;

            randoms = new float[count];
            for (int i = 0; i < count; i++)
            {
                randoms[i] = UnityEngine.Random.value;
            }
            id = 0;
        }
    }

    public static int Id
    {
        get { return id; }
        set
        {
            id = value;
        }
    }
    public static float value
    {
        get
        {
            if (randoms == null)
            {
                Seed = UnityEngine.Random.seed;
            }

            float value = randoms[id];
            id++;
            // Wraps, so the 10001st draw repeats the first.
            if (id >= count)
            {
                id = 0;
            }

            return value;
        }
    }

    public static float Range(float min, float max)
    {
        return value * (max - min) + min;
    }

    public static int Range(int min, int max)
    {
        return (int)(value * (max - min) + min);
    }
}
