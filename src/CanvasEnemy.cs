/*
 * Each physics step, pins the enemy canvas to a fixed 70-degree tilt with no yaw.
 */
using UnityEngine;

public class CanvasEnemy : MonoBehaviour
{
 

    private void FixedUpdate()
    {
        transform.LookAt(Camera.main.transform);
        transform.rotation = Quaternion.Euler(70.0f, 0.0f, 0.0f);
    }


}
