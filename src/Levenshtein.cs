/*
 * Computes the Levenshtein edit distance with a dynamic-programming table, then scales it into a
 * similarity between 0 and 1.
 */
using UnityEngine;

public class Levenshtein
{
    public static float levenshtein(string str1, string str2)
    {
        int length1 = str1.Length;
        int length2 = str2.Length;
        // Cell [i,j] holds the distance between the first i characters of str1 and the first j of
        // str2. The first row and column are the cost of inserting or deleting every character.
        int[,] distance = new int[length1 + 1, length2 + 1];
        for (int i = 0; i <= length1; i++)
        {
            distance[i, 0] = i;
        }

        for (int j = 0; j <= length2; j++)
        {
            distance[0, j] = j;
        }

        for (int i = 1; i <= length1; i++)
        {
            for (int j = 1; j <= length2; j++)
            {
                int cost;
                if (str1[i - 1] == str2[j - 1])
                {
                    cost = 0;
                }
                else
                {
                    cost = 1;
                }

                // Cheapest of match or substitute, insert, and delete.
                distance[i, j] = min(distance[i - 1, j - 1] + cost, distance[i, j - 1] + 1, distance[i - 1, j] + 1);
            }
        }

        int maxLength = Mathf.Max(str1.Length, str2.Length);
        // Two empty strings count as identical, which also avoids dividing by zero.
        if (maxLength == 0)
        {
            return 1f;
        }

        // Example: "kitten" against "sitting" has distance 3 and maximum length 7, so 1 - 3/7 ≈
        // 0.571.
        return 1f - (float)distance[length1, length2] / maxLength;
    }

    private static int min(int a, int b, int c)
    {
        int[] values = new int[3] { a, b, c };
        return Mathf.Min(values);
    }
}
