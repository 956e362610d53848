/*
 * Two static values that any code can read or change: a counter and a flag.
 */
using UnityEngine;

public class Gloab
{
    public static int NumText = 0;
    public static bool isTurnHall = false;
}
