// Stand-in for the studio's Android back button SDK: polls the back (Escape) key each frame and runs the quit dialog.
using UnityEngine;

public abstract class BackButtonManager : MonoBehaviour
{
    // Host setting: the answer of the native quit dialog (true: quit).
    public static bool StandInQuitAnswer = true;

    protected static BackButtonManager instance;

    public static BackButtonManager Instance
    {
        get { return instance; }
    }

    protected void Awake()
    {
        instance = this;
    }

    // A back key goes to the game's HandleBackKeyPressed when the game skips the manager's own
    // handling (ShouldSkipUpdate); otherwise the manager handles it by asking to quit.
    protected void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape) || InputAreDisabled())
        {
            return;
        }
        if (ShouldSkipUpdate())
        {
            HandleBackKeyPressed();
        }
        else
        {
            QuitGame();
        }
    }

    // Input is held off while the dialog is open.
    public void QuitGame()
    {
        SetInputDisabled(true);
        Debug.Log("BackButton: " + GetQuitConfirmText() + " [" + GetQuitYesText() + "] [" + GetQuitNoText() + "] -> "
            + (StandInQuitAnswer ? GetQuitYesText() : GetQuitNoText()));
        SetInputDisabled(false);
        if (StandInQuitAnswer)
        {
            OnQuitChosen();
            Debug.Log("BackButton: application quit");
        }
    }

    protected abstract void HandleBackKeyPressed();

    protected abstract bool InputAreDisabled();

    protected abstract bool ShouldSkipUpdate();

    protected abstract void SetInputDisabled(bool isDisabled);

    protected abstract string GetQuitConfirmText();

    protected abstract string GetQuitNoText();

    protected abstract string GetQuitYesText();

    protected abstract void OnQuitChosen();
}
