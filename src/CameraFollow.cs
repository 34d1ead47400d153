/*
 * Each physics step, moves the camera a fraction of the way toward the Player-tagged object's x
 * and offset y, keeping its own depth.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    public Transform player;
    public float yOffset;
    public float smoothSpeed;

	// Use this for initialization
	void Start () {
        player = GameObject.FindGameObjectWithTag("Player").transform;
	}

    private void FixedUpdate()
    {
        Vector3 goalCam = new Vector3(player.position.x, player.position.y + yOffset, transform.position.z);

        transform.position = Vector3.Lerp(transform.position, goalCam, Time.deltaTime * smoothSpeed);
    }
}
