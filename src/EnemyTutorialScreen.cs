/*
 * Pauses the game to introduce an enemy. ShowEnemyInfo locks input, stops time, shows this screen
 * and hides the HUD and foreground camera. It then centers the camera on the enemy and fills in
 * its name and description. Update keeps the highlight slightly above the enemy each frame.
 * Continue is ignored for the first 0.75 unscaled seconds, then undoes each of those steps and
 * returns the camera to game mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyTutorialScreen : UIScreen
{
    public Image highlightImage;
    public Text headerText;
    public Text descriptionText;
    private Enemy enemy;
    private float timeShowed;

    public void ShowEnemyInfo(Enemy enemy)
    {
        this.enemy = enemy;
        InputManager.Lock();
        Time.timeScale = 0;
        ScreenManager.ShowScreen<EnemyTutorialScreen>();
        ScreenManager.GetScreen<HUDScreen>().gameObject.SetActive(false);
        CameraScript.Instance.ForegroundCamera.gameObject.SetActive(false);
        if (enemy != null)
        {
            highlightImage.transform.position = enemy.lastPosition;
            CameraScript.CenterOnEnemy(enemy.lastPosition);
        }
        headerText.text = Singleton<EnemyManager>.Instance.enemyDataDict[enemy.enemyType].Name;
        descriptionText.text = Singleton<EnemyManager>.Instance.enemyDataDict[enemy.enemyType].Description;

        // Unscaled time is used because timeScale is 0 while the screen is up.
        timeShowed = Time.unscaledTime;
        AudioManager.PlaySound("ui_pause");
    }

    public void Update()
    {
        highlightImage.transform.position = enemy.lastPosition + new Vector3(0, 0.5f, 0);
    }

    public void OnButton_Continue()
    {
        // Example: shown at 20.0, a press at 20.5 is ignored and a press at 20.8 continues.
        if (Time.unscaledTime > timeShowed + 0.75f)
        {
            InputManager.ReleaseAllLocks();
            Time.timeScale = 1;
            ScreenManager.HideScreen<EnemyTutorialScreen>();
            CameraScript.ChangeMode(CameraScript.CameraMode.Game);
            ScreenManager.GetScreen<HUDScreen>().gameObject.SetActive(true);
            CameraScript.Instance.ForegroundCamera.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Moves every RenderAs2D under the enemy to layerName. It turns on Z-based ordering to compute
    /// a base order and adds the offset, then turns Z ordering off before updating again.
    /// </summary>
    public void SetEnemyLayer(Transform enemyTransform, string layerName, int order)
    {
        RenderAs2D[] renderers = enemyTransform.GetComponentsInChildren<RenderAs2D>();
        foreach (RenderAs2D enemyRenderer in renderers)
        {
            enemyRenderer.sortingLayerName = layerName;

            enemyRenderer.orderFormZ = true;
            enemyRenderer.UpdateRenderOrder();
            enemyRenderer.sortingOrder += order;
            enemyRenderer.orderFormZ = false;
            enemyRenderer.UpdateRenderOrder();
        }
    }

    public override void Hide()
    {
        base.Hide();
        AudioManager.PlaySound("ui_btn_press");
    }
}
