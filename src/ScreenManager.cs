/*
 * Keeps every UI screen by name and tracks the order of active screens. Awake fills
 * screenDictionary from the screens array and kills each screen. PushScreen and PopScreen maintain
 * activeScreens and leave HUD screens out, so CurrentScreen and Back see only the others. Back
 * forwards to the newest active screen that does not ignore the back button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScreenManager : Singleton<ScreenManager>
{
    public UIScreen[] screens;
    public Dictionary<string, UIScreen> screenDictionary;
    public int startUpScreenIndex;

    /// <summary>
    /// Ordered oldest to newest; the last entry is CurrentScreen.
    /// </summary>
    private List<UIScreen> activeScreens;

    public UIScreen CurrentScreen
    {
        get
        {
            if (activeScreens.Count > 0)
            {
                return activeScreens.Last();
            }
            else
            {
                return null;
            }
        }
    }

    public override void Awake()
    {
        base.Awake();

        activeScreens = new List<UIScreen>();
        Initialize(screens);
    }

    public void Back()
    {
        if (activeScreens.Count > 0)
        {
            // Screens flagged ignoreBackButton are skipped, so the press goes to the newest screen
            // below them that accepts it, or nowhere.
            var top = activeScreens.LastOrDefault(s => !s.ignoreBackButton);

            if(top != null)
            {
                top.Back();
            }
        }
    }

    void Initialize(UIScreen[] screenList)
    {
        screenDictionary = new Dictionary<string, UIScreen>();
        foreach (UIScreen s in screenList)
        {
            // Dictionary.Add throws on a repeated key, so every screen needs a unique GameObject
            // name.
            screenDictionary.Add(s.name, s);

            s.Kill();
        }
    }

    /// <summary>
    /// Unless you really need to, use GetScreen<T> instead.
    /// </summary>
    [System.Obsolete("Unless you really need to, use GetScreen<T> instead.")]
    public UIScreen GetScreen(string name)
    {
        return screenDictionary[name];
    }

    public static T GetScreen<T>() where T : UIScreen
    {
        // Searches the array, not the dictionary, so the first screen of type T or a subclass
        // wins; null comes back when none match.
        var screen = Instance.screens.FirstOrDefault(s => s is T);
        return (T)screen;
    }


    /// <summary>
    /// Unless you really need to, use HideScreen<T> instead.
    /// </summary>
    [System.Obsolete("Unless you really need to, use HideScreen<T> instead.")]
    void HideScreen(string name)
    {
        UIScreen screen = GetScreen(name);
        screen.Hide();
    }

    public static void HideScreen<T>() where T : UIScreen
    {
        var screen = GetScreen<T>();
        screen.Hide();
    }

    public static void PopScreen(UIScreen screen)
    {
        if (Instance.activeScreens.Count > 0)
        {
            // HUD screens are never pushed, so the HUD check only repeats that rule.
            if (Instance.activeScreens.Contains(screen) && screen.ScreenType != UIScreen.Type.HUD)
            {
                Instance.activeScreens.Remove(screen);
            }
        }
    }

    /// <summary>
    /// Unless you really need to, use ShowScreen<T> instead.
    /// </summary>
    [System.Obsolete("Unless you really need to, use ShowScreen<T> instead.")]
    public void ShowScreen(string name)
    {
        UIScreen screen = GetScreen(name);
        screen.Show();
    }

    public static void ShowScreen<T>() where T : UIScreen
    {
        var screen = GetScreen<T>();
        screen.Show();
    }

    public static void PushScreen(UIScreen screen)
    {
        // A screen already listed keeps its old position; showing it again does not move it to the
        // top.
        if (Instance.activeScreens.Contains(screen))
            return;

        if (screen.ScreenType != UIScreen.Type.HUD)
            Instance.activeScreens.Add(screen);
    }
}
