/*
 * Tests for engine-level helpers on the host: an object pool that reuses deactivated copies and
 * may grow, singletons that keep the first instance and remove later ones, and TransitionManager
 * fades that place their objects after a delay. Each test builds GameObjects directly, registers
 * prefab-like assets through EngineHost.Asset, then advances time with EngineHost.Frame or Run
 * before checking state. StartTests instead relies on its SceneTest base having started the game,
 * and checks where the intro leaves it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreTests : GameTest
{
    [Fact]
    public void ObjectPoolHandsOutCopiesAndTakesThemBack()
    {
        var prefab = EngineHost.Asset(new GameObject("Shell"));
        // Going by the asserts below, the third argument is how many copies the pool holds and
        // false keeps it from growing past them.
        var pool = new ObjectPool(prefab, null, 2, false);

        var first = pool.Spawn(new Vector3(3, 4, 0));
        var second = pool.Spawn(Vector3.zero);
        Assert.NotSame(prefab, first);
        Assert.NotSame(first, second);
        Assert.True(first.activeInHierarchy);
        Assert.Equal(new Vector3(3, 4, 0), first.transform.position);
        // Both copies are out and this pool does not grow, so a third Spawn gives null rather than
        // a new object.
        Assert.Null(pool.Spawn(Vector3.zero));

        // Deactivating a copy is all it takes to return it: the next Spawn hands back that same
        // object instead of making a new one.
        first.SetActive(false);
        Assert.Same(first, pool.Spawn(Vector3.one));
    }

    [Fact]
    public void DynamicPoolGrowsWhenAllCopiesAreOut()
    {
        var prefab = EngineHost.Asset(new GameObject("Shell"));
        // Same prefab, but one copy and true, so a second Spawn while the first is still out must
        // give a fresh active object.
        var pool = new ObjectPool(prefab, null, 1, true);

        var first = pool.Spawn(Vector3.zero);
        var grown = pool.Spawn(Vector3.right);
        Assert.NotNull(grown);
        Assert.NotSame(first, grown);
        Assert.True(grown.activeSelf);
    }

    /// <summary>
    /// Each test declares its own subclass, so its Instance is not shared with any other singleton
    /// type in the run.
    /// </summary>
    class Keeper : PersistentSingleton<Keeper> { }

    class Single : Singleton<Single> { }

    [Fact]
    public void FirstPersistentSingletonSurvivesReloadAndLaterCopyIsDestroyed()
    {
        EngineHost.LoadScene(() => new GameObject("Keeper").AddComponent<Keeper>());
        var kept = Keeper.Instance;

        SceneManagerReload();

        // The assert relies on the object's bool conversion, which stays true only while the
        // object has not been destroyed.
        Assert.True(kept);
        Assert.Same(kept, Keeper.Instance);
        // Only one Keeper may exist after the reload, so any copy that came with the reloaded
        // scene must have been removed.
        Assert.Single(Object.FindObjectsOfType<Keeper>());
    }

    [Fact]
    public void LaterSingletonCopyLosesOnlyItsComponent()
    {
        var first = new GameObject("A").AddComponent<Single>();
        var laterObject = new GameObject("B");
        laterObject.AddComponent<Single>();
        // One frame is run so the later copy's removal has taken effect before the checks.
        EngineHost.Frame();

        Assert.Same(first, Single.Instance);
        Assert.True(laterObject);
        // Only the duplicate component goes; the GameObject B itself stays alive, which the
        // previous assert checks.
        Assert.Null(laterObject.GetComponent<Single>());
    }

    static void SceneManagerReload()
    {
        // The active scene is reloaded by its own name, then two host frames are run so the reload
        // has been carried out before the caller checks anything.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        EngineHost.Frame();
        EngineHost.Frame();
    }

    [Fact]
    public void FadeOutPlacesItsObjectAfterTheDelayAndASecondFadeRemovesTheFirst()
    {
        var fadeOut = EngineHost.Asset(new GameObject("FadeOut"));
        var fadeIn = EngineHost.Asset(new GameObject("FadeIn"));
        var go = new GameObject("TransitionManager");
        var image = new GameObject("Fade").AddComponent<Image>();
        var transitions = go.AddComponent<TransitionManager>();
        transitions.FadeOutObject = fadeOut;
        transitions.FadeInObject = fadeIn;
        transitions.ScreenFadeImage = image;
        EngineHost.Frame();

        transitions.FadeOut(0.5f);
        // After 0.4 of the 0.5 second delay, nothing may have been placed yet.
        Run(0.4f);
        Assert.Null(GameObject.Find("FadeOut(Clone)"));
        // By 0.6 seconds the delay has passed: the clone exists and the fade image is fully
        // opaque.
        Run(0.2f);
        var placed = GameObject.Find("FadeOut(Clone)");
        Assert.NotNull(placed);
        Assert.Equal(1f, image.color.a);

        // A fade-in with no delay must remove the placed fade-out object, which then reads false
        // through its bool conversion.
        transitions.FadeIn(0f);
        Run(0.1f);
        Assert.False(placed);
        Assert.NotNull(GameObject.Find("FadeIn(Clone)"));
    }
}

public class StartTests : SceneTest
{
    [Fact]
    public void TheIntroEndsOnTheMainMenu()
    {
        Assert.Equal(GameManager.GameState.MENU, Game.state);
        Assert.IsType<MenuScreen>(ScreenManager.Instance.CurrentScreen);
        // TimesLaunched counts starts, so a single start in a fresh PlayerPrefs gives 1.
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("TimesLaunched"));
        Assert.Empty(EngineHost.Errors);
    }
}
