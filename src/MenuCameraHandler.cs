/*
 * Moves this object to a fixed world position when it awakes.
 */
using UnityEngine;

public class MenuCameraHandler : MonoBehaviour
{
    void Awake()
    {
        transform.position = new Vector3(-1.06987f, 4.633218f, -9.02648f);
    }
}
