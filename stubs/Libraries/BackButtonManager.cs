// Stand-in for the studio's Android back button SDK: polls the back (Escape) key each frame and runs the quit dialog.
using UnityEngine;

public abstract class BackButtonManager : MonoBehaviour
{
    // The native quit dialog while it is open (null when closed); the player answers it with the Y or N key.
    public string QuitDialog { get; private set; }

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
        if (QuitDialog != null)
        {
            if (Input.GetKeyDown(KeyCode.Y) || Input.GetKeyDown(KeyCode.N))
            {
                AnswerQuit(Input.GetKeyDown(KeyCode.Y));
            }
            return;
        }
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
        QuitDialog = GetQuitConfirmText() + " [" + GetQuitYesText() + ": key Y] [" + GetQuitNoText() + ": key N]";
        Debug.Log("BackButton: " + QuitDialog);
    }

    void AnswerQuit(bool quit)
    {
        QuitDialog = null;
        SetInputDisabled(false);
        if (quit)
        {
            OnQuitChosen();
            Application.Quit();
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
