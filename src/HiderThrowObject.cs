/*
 * On its first collision with anything but the local player, the object plays an impact sound
 * through the scene's HNGameManager, stops any InventoryRotate spin, sleeps its Rigidbody and
 * schedules its own destruction. Only RandomRotate adds a DOTween spin, which ends on a face
 * picked from RandomSeed.
 */
using DG.Tweening;
using GameNet;
using UnityEngine;

public class HiderThrowObject : MonoBehaviour
{
    public enum HiderThrowObjectType
    {
        Normal, 
        RandomActive, 
        RandomRotate, 
        DisappearImmediately, 
        HiderThrowObjectTypeNum
    }

    private HNGameManager hnGameManager;

    /// <summary>
    /// Set by the first counted hit, so later contacts replay neither the sound nor the tween, nor
    /// schedule another Destroy.
    /// </summary>
    private bool isEnter;

    public HiderThrowObjectType type;

    public int RandomSeed;

    private void Start()
    {
        hnGameManager = Object.FindObjectOfType<HNGameManager>();
    }

    private void Update()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Hits on a LocalHuman collider, or on a child of one, leave isEnter unset, so a later hit
        // still counts.
        if (collision.collider.CompareTag("LocalHuman"))
        {
            return;
        }

        if (collision.collider.transform.parent && collision.collider.transform.parent.CompareTag("LocalHuman"))
        {
            return;
        }

        if (!isEnter)
        {
            isEnter = true;
            if (hnGameManager != null)
            {
                hnGameManager.PlaySoundEffect(AudioManager.Sound_Effect_Defines.SOUND_EFFECT_Boom);
            }

            // InventoryRotate turns the transform every frame; disabling it leaves the tween as
            // the only source of rotation.
            if (gameObject.GetComponent<InventoryRotate>())
            {
                gameObject.GetComponent<InventoryRotate>().enabled = false;
            }

            gameObject.GetComponent<Rigidbody>().Sleep();

            switch (type)
            {
                case HiderThrowObjectType.Normal:
                    break;
                case HiderThrowObjectType.RandomActive:
                    break;
                case HiderThrowObjectType.RandomRotate:
                    // Ten full turns per axis over 2 s, easing out, then a 0.2 s turn to the Euler
                    // angles of the chosen face.
                    gameObject.GetComponent<Rigidbody>()
                        .DORotate(Vector3.one * 3600f, 2f, RotateMode.FastBeyond360).SetEase(Ease.OutCirc).OnComplete(delegate
                        {
                            gameObject.GetComponent<Rigidbody>().DORotate(ReturnVector3ByPoints_Hexahedron(RandomSeed), 0.2f).SetEase(Ease.OutCirc);
                        });
                    break;
                case HiderThrowObjectType.DisappearImmediately:
                    break;
            }

            // Runs for every type; the delay in seconds is element 19 of m_fHSParameters.
            Object.Destroy(gameObject, GlobalUserInfo.GetInstance().m_fHSParameters[19]);
        }
    }

    /// <summary>
    /// Since C# keeps the sign of %, a negative seed such as -1 matches no case and gets the same
    /// fallback as 0; 8 % 6 = 2 gives (-90, 0, 0).
    /// </summary>
    public Vector3 ReturnVector3ByPoints_Hexahedron(int points)
    {
        points %= 6;
        Debug.Log(points);
        switch (points)
        {
            case 0:
                return Vector3.back * 90f;
            case 1:
                return Vector3.zero;
            case 2:
                return Vector3.left * 90f;
            case 3:
                return Vector3.right * 90f;
            case 4:
                return Vector3.back * 180f;
            case 5:
                return Vector3.forward * 90f;
        }
        return Vector3.back * 90f;
    }
}
