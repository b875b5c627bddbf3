/*
 * Each frame eases the camera toward the Player with SmoothDamp over about 0.3 seconds, finding
 * the Player on first need.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
    private Player player;

    private Vector3 vel;

    private void Update()
    {
        if (player == null)
        {
            player = FindObjectOfType<Player>();
        }

        transform.position = Vector3.SmoothDamp(transform.position, player.transform.position, ref vel, 0.3f).WithV3(z: -10f);
    }
}
