/*
 * Follows the ball downward at vertical offset VR.y, never moving the camera back up when the ball
 * bounces.
 */
using UnityEngine;

public class Cameras : MonoBehaviour
{
    public Transform Balls;
    public Vector3 VR;
    private void Start()
    {
    }
    private void LateUpdate()
    {
        if(Balls.position.y + VR.y < transform.position.y) {
            transform.position = new Vector3(transform.position.x, Balls.position.y + VR.y, transform.position.z);
        }
    }
}
