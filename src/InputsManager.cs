/*
 * Holds the camera and ball input components and switches between sliding and circular camera
 * control. Start reapplies the saved choice and shot power from PlayerPrefs. SetInputTipe turns on
 * one camera component, saves the choice and enables input. SetInputEnabled passes the flag to the
 * current camera input and to the ball input.
 */
using UnityEngine;

public class InputsManager : Manager<InputsManager>
{
    [SerializeField]
    InputCameraSlide inputCameraSlide;

    [SerializeField]
    InputCameraCircle inputCameraCircle;

    [SerializeField]
    InputBall inputBall;

    public bool isDragghingCamera;
    public bool isDragghingShoot;

    public enum CameraInputType
    {
        Sliding, Circle
    }

    public CameraInputType CurrentInputType;

    public bool IsInputInverted;

    private bool isInputEnabled;

    public InputBall InputBall
    {
        get { return inputBall; }
    }

    public InputCameraSlide InputCameraSlide
    {
        get { return inputCameraSlide; }
    }

    public InputCameraCircle InputCameraCircle
    {
        get { return inputCameraCircle; }
    }

    public bool IsInputEnable
    {
        get { return isInputEnabled; }
    }

    void Start()
    {
        // The first run has no saved key, so DefaultInputType reads false and starts on circle
        // input, and a shot power of 0 saves the ball's own multiplier.
        SetInputTipe(DefaultInputType);
        SetShotPower(DefaultShotPower);
    }

    void Update()
    {
    }

    public void SetInputTipe(bool inputSlider = true)
    {
        // Only one camera input component is enabled at a time, and CurrentInputType records which
        // one for SetInputEnabled.
        if (inputSlider)
        {
            inputCameraSlide.enabled = true;
            inputCameraCircle.enabled = false;
            CurrentInputType = CameraInputType.Sliding;
        }
        else
        {
            inputCameraSlide.enabled = false;
            inputCameraCircle.enabled = true;
            CurrentInputType = CameraInputType.Circle;
        }

        DefaultInputType = inputSlider;

        SetInputEnabled(true);
    }

    public void SetInputEnabled(bool enable)
    {
        // Only the current camera input's flag changes, and the other keeps its last value.
        switch (CurrentInputType)
        {
            case CameraInputType.Sliding:
                {
                    inputCameraSlide.IsInputEnable = enable;
                }
                break;
            case CameraInputType.Circle:
                {
                    inputCameraCircle.IsInputEnable = enable;
                }
                break;
        }

        inputBall.SetInputEnabled(enable);

        isInputEnabled = enable;
    }

    public bool DefaultInputType
    {
        // Stored as 1 for sliding and 0 for circle.
        get { return PlayerPrefs.GetInt("DefaultInputType") == 1 ? true : false; }
        set { PlayerPrefs.SetInt("DefaultInputType", value ? 1 : 0); }
    }

    public void SetShotPower(float power)
    {
        // A power of 0 means keep the ball's current PowMultiplier and save it, while any other
        // value is saved and pushed to the ball. Without a GameManager, 0 saves nothing.
        if (power == 0)
        {
            if (GameManager.Instance) //set defaultpower from Ball
            {
                DefaultShotPower = GameManager.Instance.ThePlayer.PowMultiplier;
            }
        }
        else
        {
            DefaultShotPower = power;

            if (GameManager.Instance) //update ball`s power
            {
                GameManager.Instance.ThePlayer.PowMultiplier = DefaultShotPower;
            }
        }
    }

    public float DefaultShotPower
    {
        get { return PlayerPrefs.GetFloat("DefaultShotPower"); }
        set { PlayerPrefs.SetFloat("DefaultShotPower", value); }
    }

}
