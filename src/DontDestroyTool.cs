/*
 * Keeps the first instance's game object alive across scene loads and destroys every later copy in
 * Awake, so only one survives.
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
        // Runs before the duplicate check, so the object persists even when the DontDestroyOnLoad
        // field is false.
        Object.DontDestroyOnLoad(gameObject);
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
