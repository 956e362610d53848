/*
 * Spins its object by _RotationSpeed degrees per frame about its local down axis.
 */
using UnityEngine;

public class InventoryRotate : MonoBehaviour
{
    public float _RotationSpeed;

    private void Start()
    {
    }

    private void Update()
    {
        base.transform.Rotate(Vector3.down * _RotationSpeed);
    }
}
