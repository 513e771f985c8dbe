/*
 * Shuffles a list in place with the Fisher-Yates method and returns the same list instance, so the
 * caller's list is reordered.
 */
using System.Collections.Generic;
using System;

public class Shuffle
{
    public static List<SubjectItem> Fisher_Yates_CardDeck_Shuffle(List<SubjectItem> aList)
    {

        System.Random _random = new System.Random();

        SubjectItem temp;

        int n = aList.Count;
        for (int i = 0; i < n; i++)
        {
            // NextDouble returns a random number between 0 and 1.
            int r = i + (int)(_random.NextDouble() * (n - i));
            // r lies in i to n-1; for n=5, i=2 and a draw of 0.7, r is 4.
            temp = aList[r];
            aList[r] = aList[i];
            aList[i] = temp;
        }
        return aList;

    }
}
