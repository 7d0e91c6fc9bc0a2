/*
 * Drives the world-space UI attached to a ball. Opponents get a name tag. The local player gets an
 * aiming circle that shrinks as shot power builds, plus an area indicator that stays hidden while
 * the ball is busy. Start wires the canvas camera and input source, and Update recomputes
 * visibility every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUiObject : MonoBehaviour
{
    [SerializeField]
    private Canvas UIElementCanvas;
    [SerializeField]
    private UIPlayerIndicator playerIndicator;
    [SerializeField]
    private GameObject ballAreaIndicator;
    [SerializeField]
    private RectTransform circle;
    [SerializeField]
    private RectTransform nameHandler;
    [SerializeField]
    private Text nameText;
    InputBall inputBall;

    GolfPlayer player;

    bool isSoundPlayed;

    bool showCircle = true;


    public UIPlayerIndicator GetUIIndicator()
    {
        return playerIndicator;
    }

    void Start()
    {
        UIElementCanvas.worldCamera = Manager<CameraManager>.Instance.MainCamera;

        player = GetComponentInParent<GolfPlayer>();

        if (player.IsOpponent())
        {
            ballAreaIndicator.SetActive(false);
            nameHandler.gameObject.SetActive(true);
            nameText.text = player.Nickname;
        }
        else
        {
            nameHandler.gameObject.SetActive(false);
        }

        playerIndicator.gameObject.SetActive(false);
        inputBall = Manager<InputsManager>.Instance.InputBall;
    }

    void Update()
    {
        // Only the local player's UI is updated here; an opponent keeps the name tag set in Start.
        if (player.IsPlayer())
        {
            // Any of these states hides the indicator and zeroes the circle's scale, so the circle
            // grows back from nothing afterwards.
            if (player.IsMoving() || ((GameManager.Instance ? GameManager.Instance.IsInCountDown : false) ||
                !Manager<InputsManager>.Instance.IsInputEnable) || player.IsInMovingArea)
            {
                showCircle = false;
                ballAreaIndicator.SetActive(false);
                circle.localScale = Vector3.zero;
                return;
            }

            // Power from 0 to 0.06 maps to 0 to 1. At 0.03, perc is 0.5, and while dragging the
            // scale becomes Lerp(1, 0.3, 0.25) = 0.825. At 0.06 or above the circle is hidden.
            float perc = Mathf.InverseLerp(0f, 0.06f, inputBall.CurrentShootPower);
            showCircle = perc < 1f;

            if (inputBall.IsDragging)
            {
                circle.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.3f, perc * perc);
            }
            else
            {
                if (player.IsKinematic)
                {
                    showCircle = true;
                } 
                // When not dragging, the circle eases back toward full size at a rate of 8 per
                // second of frame time.
                circle.localScale = Vector3.Lerp(circle.localScale, Vector3.one, Time.deltaTime * 8);
            }

            // Even when showCircle is true, any of these ball states keeps the indicator off.
            if (player.IsMoving() || player.IsInHole || player.RecentlyShot() || inputBall.IsShooting || player.IsMagnetized || player.IsInMovingArea || !player.IsOnGround || player.IsRespawning)
            {
                ballAreaIndicator.SetActive(false);
            }
            else
            {
                ballAreaIndicator.SetActive(showCircle);
            }
        }
    }

    public void SetName(string name)
    {
        nameText.text = name;
    }
}
