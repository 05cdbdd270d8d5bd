/*
 * Fills a shared info page with a name, description and preview sprite, taken from an enemy, from
 * the power-up data (always its level 0 description), or from a fixed unknown placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPage : UIScreen {
    public Text nameText;
    public Text descText;
    public Image preview;

    public void SetPage(EnemyData enemy, Sprite tankSprite)
    {
        nameText.text = enemy.Name;
        descText.text = enemy.Description;
        preview.sprite = tankSprite;
    }

	public void SetPage(PowerUpData.PowerUpType powerup, Sprite sprite)
    {
        nameText.text = PlayerData.powerUpsData[powerup].name;
        descText.text = PlayerData.powerUpsData[powerup].levelData[0].Description;
        preview.sprite = sprite;
    }

	public void SetUnknown(Sprite unknownSprite)
    {
        nameText.text = "[ UNKNOWN ]";
        descText.text = "[ UNKNOWN ]";
        preview.sprite = unknownSprite;
    }
}
