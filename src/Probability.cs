/*
 * Picks one item from parallel choice and weight arrays by drawing a number below the weight total
 * and finding whose weight span it lands in.
 */
using UnityEngine;

/// <summary>Weighted random choice.</summary>
public static class Probability
{
    /// <summary>Picks choices[i] with chance weights[i] / sum of weights.</summary>
    public static T GetWeightedChoice<T>(T[] choices, int[] weights)
    {
        int sum = 0;
        for (int i = 0; i < choices.Length; i++)
            sum += weights[i];
        int r = Random.Range(0, sum);
        for (int i = 0; i < choices.Length; i++)
        {
            // Weights {2,1}: r 2 skips the first, becomes 0, picks the second.
            if (r < weights[i])
                return choices[i];
            r -= weights[i];
        }
        return choices[choices.Length - 1];
    }
}
