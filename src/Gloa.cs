/*
 * Holds two process-wide static flags, both false until code sets them.
 */
using UnityEngine;

public class Gloa {

    public static bool isLeave = false;
    /// <summary>
    /// 是否可以赠送三只娃娃
    /// </summary>
    public static bool IsEnough = false;


}
