using UnityEngine;

/// <summary>
/// On GameScript/Camera. The main camera looks down on the board of the side that plays; the
/// slide camera slides over the enemy board to aim. Camera moves take their time, and the match
/// goes on once a swap's move is over.
/// </summary>
public class CameraController : MonoBehaviour
{
    public enum CameraList
    {
        MainCamera,
        SlideCamera
    }

    public const float CAMERA_HEIGHT = 20f;
    public const float SWAP_TIME = 1f;

    private Camera[] cameras;
    private Camera lerpCamera;
    private Vector3 lerpFrom;
    private Vector3 lerpTo;
    private Vector3 lerpRotation;
    private float lerpStart;
    private float lerpTime;
    private bool lerping;
    private bool swapPending;
    private Vector3 storedPos;
    private GameObject lookAtTarget;

    void Awake()
    {
        cameras = new Camera[2];
        cameras[0] = (Camera)GameObject.Find("GameScript/Camera/MainCamera").GetComponent(typeof(Camera));
        cameras[1] = (Camera)GameObject.Find("GameScript/Camera/SlideCamera").GetComponent(typeof(Camera));
    }

    void Start()
    {
        SceneManager scene = SceneManager.GetInstance();
        storedPos = BoardView(scene.GetCurrentPhase());
        GetCamera(CameraList.MainCamera).transform.position = storedPos;
        SwitchCamera(CameraList.MainCamera);
    }

    void Update()
    {
        // The main camera turns with the ship it looks at.
        if (lookAtTarget)
        {
            GetCamera(CameraList.MainCamera).transform.eulerAngles = new Vector3(90, lookAtTarget.transform.eulerAngles.y, 0);
        }
        if (!lerping)
        {
            return;
        }
        float t = (Time.time - lerpStart) / lerpTime;
        lerpCamera.transform.position = Vector3.Lerp(lerpFrom, lerpTo, t);
        if (t < 1f)
        {
            return;
        }
        lerpCamera.transform.eulerAngles = lerpRotation;
        lerping = false;
        if (swapPending)
        {
            swapPending = false;
            SceneManager scene = SceneManager.GetInstance();
            if (scene.inGameState == SceneManager.GameState.SwapPlayer || scene.inGameState == SceneManager.GameState.FirstPlaying)
            {
                scene.SetGameState(scene.GetFinishSetup() ? SceneManager.GameState.PlayingMsg : SceneManager.GameState.WaitSetUp);
            }
        }
    }

    /// <summary>
    /// Straight above the centre of a side's board, seeing all of it.
    /// </summary>
    private Vector3 BoardView(SceneManager.Phase phase)
    {
        Rect world = SceneManager.GetInstance().GetWorldSize(phase);
        foreach (Camera c in cameras)
        {
            c.orthographicSize = world.height / 2f + 1f;
        }
        return new Vector3(world.x + world.width / 2f, CAMERA_HEIGHT, world.y + world.height / 2f);
    }

    private void StartLerp(Camera camera, Vector3 pos, Vector3 rotation, float time)
    {
        lerpCamera = camera;
        lerpFrom = camera.transform.position;
        lerpTo = pos;
        lerpRotation = rotation;
        lerpStart = Time.time;
        lerpTime = time;
        lerping = true;
    }

    public Camera GetCamera(CameraList camera)
    {
        return cameras[(int)camera];
    }

    public void SwitchCamera(CameraList camera)
    {
        for (int i = 0; i < cameras.Length; ++i)
        {
            cameras[i].enabled = i == (int)camera;
        }
    }

    public bool GetLerping()
    {
        return lerping;
    }

    public void SetLookAtTarget(GameObject target)
    {
        lookAtTarget = target;
    }

    public void SetShipCam(GameObject ship, bool follow)
    {
        SwitchCamera(CameraList.MainCamera);
        lookAtTarget = follow ? ship : null;
    }

    /// <summary>
    /// Back to the main camera where it was stored.
    /// </summary>
    public void restoreShipCam()
    {
        SwitchCamera(CameraList.MainCamera);
        GetCamera(CameraList.MainCamera).transform.position = storedPos;
    }

    public void StoreCameraPos()
    {
        storedPos = GetCamera(CameraList.MainCamera).transform.position;
    }

    public Vector3 GetShootingPos()
    {
        SceneManager scene = SceneManager.GetInstance();
        return BoardView((SceneManager.Phase)(((int)scene.GetCurrentPhase() + 1) % 2));
    }

    public Vector3 GetShootingRotation()
    {
        return new Vector3(90, 0, 0);
    }

    public void SetLerpAtTarget(Vector3 pos, Vector3 rotation, float time)
    {
        StartLerp(GetCamera(CameraList.SlideCamera), pos, rotation, time);
    }

    /// <summary>
    /// The given camera starts from where the main camera is and takes over.
    /// </summary>
    public void CastAttack(Camera camera)
    {
        camera.transform.position = GetCamera(CameraList.MainCamera).transform.position;
        if (lerping && lerpCamera == camera)
        {
            lerpFrom = camera.transform.position;
        }
        for (int i = 0; i < cameras.Length; ++i)
        {
            cameras[i].enabled = cameras[i] == camera;
        }
    }

    /// <summary>
    /// Moves the main camera to the board of the side whose turn comes.
    /// </summary>
    public void SwapPlayerCamera(SceneManager.Phase phase)
    {
        SwitchCamera(CameraList.MainCamera);
        storedPos = BoardView(phase);
        StartLerp(GetCamera(CameraList.MainCamera), storedPos, GetShootingRotation(), SWAP_TIME);
        swapPending = true;
    }
}
