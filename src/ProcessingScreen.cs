/*
 * Wait and error screen reached through PopupManager. ShowProcessing shows text entry 0 with the
 * loading image. ShowError shows entry 1 with the continue button in its place, and Back hides the
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProcessingScreen : UIScreen
{
    [SerializeField]
    private GameObject LoadingImage;

    [SerializeField]
    private GameObject ContinueButtonParent;
    
    [SerializeField]
    private NGTextReplacer HeaderReplacer;
    [SerializeField]
    private NGTextReplacer FooterReplacer;


    public void ShowError()
    {
        // Header and footer switch together, so their entries always match.
        HeaderReplacer.SwitchEntry(1);
        FooterReplacer.SwitchEntry(1);
        LoadingImage.SetActive(false);
        ContinueButtonParent.SetActive(true);
        Show();
    }

    public void ShowProcessing()
    {
        HeaderReplacer.SwitchEntry(0);
        FooterReplacer.SwitchEntry(0);
        LoadingImage.SetActive(true);
        ContinueButtonParent.SetActive(false);
        Show();
    }

    public override void Back()
    {
        base.Back();
        Hide();
    }
}
