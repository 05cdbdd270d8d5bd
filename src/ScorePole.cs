/*
 * Serves as a touchable pole that shows a social user's profile photo as its sprite. On its first
 * touch it shows a localized new-highscore popup and plays a sound. The photo comes from a
 * coroutine that waits up to five seconds for the profile image to load. The sprite built from it
 * is destroyed with the pole.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System.Collections;

[RequireComponent(typeof(SpriteRenderer))]
public class ScorePole : Interactable
{
	const string NEW_HIGHSCORE_TEXT_ID = "{lbl_ingame_new_highscore}";

	string newHighscoreText;

    public string userId = string.Empty;
    SpriteRenderer photoSprite;
    Sprite createdSprite;

    void Awake()
    {
        photoSprite = GetComponent<SpriteRenderer>();
		newHighscoreText = SheetManager.ReplaceText (NEW_HIGHSCORE_TEXT_ID, "locsheet");
	}

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // An empty userId leaves the sprite as it is. Each call starts a new picture coroutine.
        if (!string.IsNullOrEmpty(userId))
        {
            StartCoroutine(SetPicture(PersistentSingleton<SocialManager>.Instance.UserProfiles[userId]));
        }
    }
	public override void Touch ()
	{
		// The popup and sound run only while Touched is false.
		if (!Touched) {
			ScreenManager.GetScreen<BackgroundPopupScreen> ().ShowText (newHighscoreText);
			AudioManager.PlaySound ("new_highscore");
			base.Touch ();
		}
	}

    void Update()
    {

    }

    IEnumerator SetPicture(IUserProfile profile)
    {
        Debug.Log("SetPicture coroutine start");
        float timeout = 5f;

        PlayGamesUserProfile playGamesProfile = profile as PlayGamesUserProfile;

        // timeout is reduced by each frame's time, so the loop ends when the image arrives or
        // after about five seconds, which is roughly 300 frames at 60 fps.
        while (playGamesProfile.image == null && (timeout -= Time.deltaTime) > 0)
        {
            yield return null;
        }

        if (playGamesProfile.image != null)
        {
            Debug.Log("Setting picture");
            // The rectangle covers the whole texture, and the pivot sits at its centre.
            createdSprite = Sprite.Create(playGamesProfile.image, new Rect(0,0, playGamesProfile.image.width, playGamesProfile.image.height), new Vector2(0.5f, 0.5f));
            photoSprite.sprite = createdSprite;
        }
        else
        {
            Debug.Log("Picture is null, timeout = " + timeout);
        }
    }

    void OnDestroy()
    {
        // Sprite.Create makes an object that no GameObject owns, so it must be destroyed here to
        // free it.
        if (createdSprite != null) Destroy(createdSprite);
    }
}
