using UnityEngine;

// we want the Camera to follow rocket 

public class CameraController : MonoBehaviour
{
    [SerializeField] GameObject rocket;

    // our camera has to stay at same relative/angular position to rocket
    // so we want it to know the offset (the relative position) of
    // camera from rocket at game start
    Vector3 offset;
    [SerializeField] float offsetX;
    [SerializeField] float offsetY;
    [SerializeField] float offsetZ;

    // Start -> Called before the first frame of game
    void Start()
    {
        // Offset comes from the inspector fields, not from the scene layout at start.
        offset = new Vector3(offsetX, offsetY, offsetZ);
    }

    // Update -> Called every frame
    void Update()
    {
        // The offset is world-space, so the camera keeps its own rotation and does not turn with
        // the rocket; only the position follows.
        transform.position = rocket.transform.position + offset;
    }
}
