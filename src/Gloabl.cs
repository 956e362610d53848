/*
 * Holds one process-wide static flag, false until other code sets it.
 */
using UnityEngine;

public class Gloabl
{
    // Global data and api functions
    public static bool isExForRmb = false;
}
