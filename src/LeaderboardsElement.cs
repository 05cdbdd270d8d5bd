using UnityEngine;
using UnityEngine.UI;

public class LeaderboardsElement : MonoBehaviour
{

    public Image picture;
    public Text rank;
    public Text playerName;
    public Text score;

    Sprite createdSprite;
    /// <summary>
    /// index is shown as the rank, followed by a dot.
    /// </summary>
    public void Set(int index, string name, int score, Texture2D texture = null)
    {

        if (texture != null)
        {
            // The sprite is owned by this element and released in OnDestroy, or here when a new
            // one replaces it; without a texture the previous sprite stays.
            if (createdSprite != null) Destroy(createdSprite);
            createdSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            picture.sprite = createdSprite;
            Debug.LogError("Loaded Texture: " + texture.width + "x" + texture.height);

        }

        playerName.text = name;
        this.score.text = score.ToString();
        rank.text = index + ".";
    }

    private void OnDestroy()
    {
        if (createdSprite != null)
        {
            Destroy(createdSprite);
        }
    }

}
