/*
 * Picks an index with probability proportional to its weight, for either int or float weights.
 */
using UnityEngine;

public static class RandomUtility
{
	public static int WeightedRandom(int[] weights)
	{
		int sum = 0;
		foreach(int weight in weights)
		{
			sum += weight;
		}

		int randVal = Random.Range(0, sum);

		for(int i = 0; i < weights.Length; ++i)
		{
			// With weights {1, 3}, a draw of 0 returns 0, and draws of 1 to 3 fall through to
			// index 1.
			if (randVal < weights[i])
			{
				return i;
			}
			randVal -= weights[i];
		}

        return weights.Length - 1;
	}

	public static int WeightedRandom(float[] weights)
	{
		float sum = 0;
		foreach(float weight in weights)
		{
			sum += weight;
		}

		float randVal = Random.Range(0.0f, sum);

		for(int i = 0; i < weights.Length; ++i)
		{
			if (randVal < weights[i])
			{
				return i;
			}
			randVal -= weights[i];
		}

        // Float Random.Range can return the sum itself, which passes every weight and ends here on
        // the last index.
        return weights.Length - 1;
	}
}
