using UnityEngine;

/// <summary>
/// Moves the camera's parent onto the player so the camera keeps its local offset.
/// </summary>
public class Camera_Manager : MonoBehaviour
{
    public static Camera_Manager _instance;
    private Transform player;
    private Transform cameraPoint;
    private void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        cameraPoint = transform.parent;
        player = GameObject.Find("Player").transform;
        cameraPoint.position = player.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Runs in LateUpdate so the player has already moved this frame; otherwise the camera lags
        // one frame behind.
        cameraPoint.position = player.position;
    }
}
