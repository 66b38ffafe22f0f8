using FMODUnity;
using UnityEngine;

/// <summary>
/// The main camera: follows the hero, looks elsewhere for a while when asked, shakes, flashes its
/// vignette overlay and plays the level music. It runs on unscaled time, so it keeps working while
/// time is slowed or stopped.
/// </summary>
public class CameraController : MonoBehaviour
{
    public float followSpeed = 5;
    [Tooltip("Overlay in front of the camera, tinted by FlashVignetteColor")]
    public SpriteRenderer vignette;

    [Header("Audio")]
    [EventRef]
    public string musicEvent;
    private FMOD.Studio.EventInstance musicInstance;

    private Camera camera;
    private float defaultSize;
    private Vector3 followPosition;

    private float lookTime;
    private Vector3 lookPosition;
    private float lookZoom;

    private bool screenShake = true;
    private float shakeScale = 1;
    private float shakeAmount;
    private float shakeTime;

    private Color vignetteColor;
    private Color flashColor;
    private float flashTime;
    private float flashElapsedTime;

    void Start()
    {
        camera = GetComponent<Camera>();
        defaultSize = camera.orthographicSize;
        followPosition = transform.position;
        vignetteColor = vignette.color;

        musicInstance = RuntimeManager.CreateInstance(musicEvent);
        musicInstance.start();

        LoadPrefs();
    }

    void LateUpdate()
    {
        float deltaTime = Time.unscaledDeltaTime;

        Vector3 target = Manager.GetPlayer.transform.position;
        float size = defaultSize;
        if (lookTime > 0)
        {
            lookTime -= deltaTime;
            target = lookPosition;
            size = lookZoom;
        }
        // The camera keeps its own depth.
        target.z = followPosition.z;
        followPosition = Vector3.Lerp(followPosition, target, deltaTime * followSpeed);
        camera.orthographicSize = Mathf.Lerp(camera.orthographicSize, size, deltaTime * followSpeed);

        Vector3 shake = Vector3.zero;
        if (shakeTime > 0)
        {
            shakeTime -= deltaTime;
            shake = Random.insideUnitCircle * shakeAmount;
        }
        transform.position = followPosition + shake;

        if (flashElapsedTime < flashTime)
        {
            flashElapsedTime += deltaTime;
            vignette.color = Color.Lerp(flashColor, vignetteColor, flashElapsedTime / flashTime);
        }
    }

    void OnDestroy()
    {
        musicInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    /// <summary>
    /// Looks at position with orthographic size zoom for time seconds, then follows the hero again.
    /// </summary>
    public void TimedLook(float time, Vector3 position, float zoom)
    {
        lookTime = time;
        lookPosition = position;
        lookZoom = zoom;
    }

    /// <summary>
    /// Shakes by up to amount (scaled by the options' shake amount) for time seconds, unless screen
    /// shake is off in the options.
    /// </summary>
    public void SetScreenShake(float amount, float time)
    {
        if (screenShake)
        {
            shakeAmount = amount * shakeScale;
            shakeTime = time;
        }
    }

    public void FlashVignetteColor(Color color, float time)
    {
        flashColor = color;
        flashTime = time;
        flashElapsedTime = 0;
        vignette.color = color;
    }

    public void SetFmodParameter(string name, float value)
    {
        musicInstance.setParameterValue(name, value);
    }

    public void LoadPrefs()
    {
        // Written on the first load, so the options toggle (ReadFromPrefs) finds a key to bind to.
        if (!PlayerPrefs.HasKey("ScreenShake"))
        {
            PlayerPrefs.SetInt("ScreenShake", 1);
            PlayerPrefs.Save();
        }
        screenShake = PlayerPrefs.GetInt("ScreenShake") != 0;
        shakeScale = PlayerPrefs.GetFloat("ScreenShakeAmount", 1);
    }
}
