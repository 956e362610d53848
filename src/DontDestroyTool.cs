/*
 * Keeps the first instance's game object alive across scene loads (when its DontDestroyOnLoad field
 * is set) and destroys every later copy in Awake, so only one survives.
 */
using UnityEngine;

/// <summary>
/// 禁止指定断开销毁脚本
/// </summary>
public class DontDestroyTool : MonoBehaviour
{
    public static DontDestroyTool Instance = null;

    /// <summary>
    /// 需要保持DontDestroyOnLoad
    /// </summary>
    public bool DontDestroyOnLoad = true;

    /// <summary>
    /// 当再次回到这个场景时，不创建新的物体
    /// </summary>
    public bool DontCreateNewWhenBackToThisScene = true;

    private void Awake()
    {
        // Runs before the duplicate check, and only when the DontDestroyOnLoad field is set.
        if (DontDestroyOnLoad)
        {
            Object.DontDestroyOnLoad(gameObject);
        }
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }

        if (DontDestroyOnLoad)
        {
            Object.DontDestroyOnLoad(this);
        }
    }
}
