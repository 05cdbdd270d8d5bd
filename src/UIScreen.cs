/*
 * Base screen with animated show and hide, parent/child links, and registration with
 * ScreenManager. Show makes its parent visible, hides its siblings when the parent auto-hides
 * children, and starts waiting for the "open" state before OnShown. Hide closes the children first
 * and hides the parent once it has no children left, then plays "close" before Kill. Without an
 * Animator, both OnShown and Kill run at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIScreen : MonoBehaviour
{
    public event UIScreenEventHandler ScreenShown;
    public event UIScreenEventHandler ScreenHidden;
    [HideInInspector]
    public Type ScreenType = Type.Default;
    public enum Type { Default, HUD, SubScreen, BaseScreen }

    [HideInInspector]
    public List<UIScreen> childScreens;
    public bool ignoreAutoHideChildren;
    public bool ignoreBackButton = true;
    public UIScreen parentScreen;

    private Animator _animator;
    private CanvasGroup canvasGroup;
    private bool isClosing;
    private bool isOpening;
    private bool isVisible;

    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
        set
        {
            _animator = value;
        }
    }

    [HideInInspector]
    public CanvasGroup CanvasGroup
    {
        get
        {
            // The group is fetched or added on first use, so a screen without one still works.
            if (canvasGroup == null)
                if ((canvasGroup = gameObject.GetComponent<CanvasGroup>()) == null)
                    canvasGroup = gameObject.AddComponent<CanvasGroup>();

            return canvasGroup;
        }
    }

    public bool IsTransitioning { get { return isClosing || isOpening; } }
    public bool IsVisible { get { return isVisible; } }

    private void Awake()
    {
        Animator = GetComponent<Animator>();
    }

    public virtual void Show()
    {
        // Show is ignored while opening or closing.
        if (isOpening || isClosing) return;

        if (parentScreen != null)
        {
            if (!parentScreen.IsVisible)
                parentScreen.Show();
            if (!parentScreen.childScreens.Contains(this))
                parentScreen.childScreens.Add(this);

            // The parent must be a BaseScreen here, or the cast throws InvalidCastException.
            if (((BaseScreen)parentScreen).AutoHideChildren)
            {
                // Iterates over a copy, because Hide removes children from the parent's list.
                var _childScreens = new List<UIScreen>(parentScreen.childScreens);
                foreach (var child in _childScreens)
                {
                    if (!child.ignoreAutoHideChildren)
                        if (!child.isClosing && child != this)
                            child.Hide();
                }
            }
        }

        CanvasGroup.gameObject.SetActive(true);
        CanvasGroup.interactable = true;
        CanvasGroup.blocksRaycasts = true;
        isVisible = true;

        ScreenManager.PushScreen(this);
        StartCoroutine(WaitForOpenAnimation());

        switch (ScreenType)
        {
            case Type.BaseScreen:
                AudioManager.PlaySound("ui_change_page", false);
                break;

            case Type.SubScreen:
                AudioManager.PlaySound("ui_change_sub_page", false);
                break;
        }
    }

    public virtual void Hide()
    {
        // Set first, so children and parent hidden below do not call Hide on this screen again.
        isClosing = true;

        // An inactive object cannot run coroutines, so it is killed immediately.
        if (isActiveAndEnabled)
        {
            if (parentScreen != null)
            {
                parentScreen.childScreens.Remove(this);
            }

            var _childScreens = new List<UIScreen>(childScreens);
            foreach (var child in _childScreens)
            {
                if (!child.isClosing) child.Hide();
            }
            _childScreens = null;
            // Hiding the parent's last visible child hides the parent too.
            if (parentScreen != null && parentScreen.childScreens.Count == 0)
                if (!parentScreen.isClosing)
                    parentScreen.Hide();

            StartCoroutine(TriggerCloseAnimation());
        }
        else
        {
            Kill();
        }

        switch (ScreenType)
        {
            case Type.BaseScreen:
                AudioManager.PlaySound("ui_change_page", false);
                break;
        }
    }

    public void Kill()
    {
        isVisible = false;
        CanvasGroup.interactable = false;
        CanvasGroup.blocksRaycasts = false;
        CanvasGroup.gameObject.SetActive(false);
        ScreenManager.PopScreen(this);
        isClosing = false;
        isOpening = false;
        OnHidden();
    }

    public virtual void Back() { }

    protected virtual void OnShown()
    {
        ScreenShown?.Invoke();
    }

    protected virtual void OnHidden()
    {
        ScreenHidden?.Invoke();
    }

    private IEnumerator TriggerCloseAnimation()
    {
        if (Animator != null)
        {
            // Waits for the "closed" state before Kill; an already set "close" flag starts no
            // second wait.
            if (!Animator.GetBool("close"))
            {
                Animator.SetTrigger("close");
                while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("closed")) yield return null;
                Kill();
            }
        }
        else
        {
            Kill();
        }
    }

    private IEnumerator WaitForOpenAnimation()
    {
        if (Animator != null)
        {
            isOpening = true;
            // Always waits at least one frame, then stays while the "open" state plays and no
            // close was requested; OnShown fires afterwards.
            do yield return null;
            while (Animator.GetCurrentAnimatorStateInfo(0).IsName("open") && !Animator.GetBool("close"));
        }
        isOpening = false;
        OnShown();
    }
}
