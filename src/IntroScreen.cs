/*
 * Runs the splash intro only when GameManager is in the INTRO state, and hides the menu while it
 * plays. Update lets input skip the animation, or forces a skip if the game leaves INTRO first.
 * uiIntroEnd switches the game to MENU and shows the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IntroScreen : UIScreen
{
    #region Components
    [Header("Control Params")]
    public float Duration = 10;
    public float TimeBeforeSkip = 3;
    public bool Played;

    [Header("Misc")]
    private Animator IntroAnimationController;
    #endregion

    #region Properties
    private float introTimestamp;
    #endregion

    #region Conditions
    private bool skipTriggered;
    private bool introEnded;
    #endregion

    #region Event Functions
    void Start()
    {
        IntroAnimationController = GetComponent<Animator>();

        // In any state other than INTRO, the object deactivates itself here and its Update never
        // runs.
        bool show = PersistentSingleton<GameManager>.Instance.state == GameManager.GameState.INTRO;

        gameObject.SetActive(show);
        if (show)
        {
            introTimestamp = Time.time;
            AudioManager.PlaySound("smdt_intro_splash", false);
            ScreenManager.HideScreen<MenuScreen>();
        }
    }

    void Update()
    {
        // The intro counts as ended once the base layer's current animator state is a looping one.
        introEnded = IntroAnimationController.GetCurrentAnimatorStateInfo(0).loop;
        // Skipping needs TimeBeforeSkip seconds to have passed, a key press, and a crossfade that
        // has not yet run. On a first run, the animation must also have reached its looping state.
        skipTriggered = (Time.time > introTimestamp + TimeBeforeSkip && Input.anyKeyDown && !Played && (!PersistentSingleton<GameManager>.Instance.isFirstRun || introEnded));
        // Also forces the skip trigger if something moved the game out of INTRO before the
        // crossfade played.
        if (skipTriggered || PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.INTRO && !Played)
        {
            IntroAnimationController.SetTrigger("skip");
        }
    }
    #endregion

    #region User Defind Functions

    public void uiIntroRunCrossFade()
    {
        Instantiate(PersistentSingleton<EffectsManager>.Instance.CrossfadeFx);
        // Played blocks any further skip triggers from Update.
        Played = true;
    }

    public void uiIntroEnd()
    {
        // Does nothing once the state has left INTRO, so a second call cannot reset the game back
        // to MENU.
        if (PersistentSingleton<GameManager>.Instance.state != GameManager.GameState.INTRO)
        {
            return;
        }
        
        Hide();
        gameObject.SetActive(false);
        PersistentSingleton<GameManager>.Instance.state = GameManager.GameState.MENU;
        PersistentSingleton<GameManager>.Instance.Player.DisableFunctions(false);

        ScreenManager.ShowScreen<MenuScreen>();
    }

    void LoginPromptYes()
    {
        PersistentSingleton<SocialManager>.Instance.LogIn();
        PersistentSingleton<GameManager>.Instance.Player.DisableFunctions(false);
        ScreenManager.ShowScreen<MenuScreen>();
    }

    void LoginPromptNo()
    {
        PersistentSingleton<GameManager>.Instance.Player.DisableFunctions(false);
        ScreenManager.ShowScreen<MenuScreen>();
        // Records the refusal so the player's social status reads Declined.
        PersistentSingleton<PlayerData>.Instance.SocialStatus = SocialStatus.Declined;
    }
    #endregion
}
