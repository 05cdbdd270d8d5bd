/*
 * Ties several balloons to the player with distance joints. Each balloon is placed at a random
 * offset and given a random size, and the offset range grows with the player's mushroom scale.
 * Every frame each string is redrawn as a two-point line. Balloons are built on enable and rebuilt
 * by Refresh. Pop thins them, and on disable they pop with an effect and sound unless the
 * application is quitting. Update and Pop walk the balloons list, while Refresh and OnDisable act
 * on the child transforms.
 */
using System.Collections.Generic;
using UnityEngine;

public class Balloons : MonoBehaviour
{
    public Transform playerTransform;
    public GameObject balloonPrefab;
    public int balloonCount = 3;
    public float heightMin = 3;
    public float heightMax = 4;
    public float offsetMin = -1.5f;
    public float offsetMax = 0.7f;
    public float scaleMin = .6f;
    public float scaleMax = 1.2f;

    List<GameObject> balloons;

    /// <summary>
    /// OnApplicationQuit sets this, so the disable that comes with shutdown skips the pop effects
    /// and sound.
    /// </summary>
    bool isApplicationQuitting;

    void Start()
    {
    }

    public void Refresh()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        Create();
    }

    void Create()
    {
        int sortingOffset = 0;

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        // A fresh list replaces the old one, so Update and Pop only see balloons from this build.
        balloons = new List<GameObject>();

        float x = 0;
        float y = 0;
        float s = 0;

        for (int i = 0; i < balloonCount; i++)
        {
            // The offsets scale with the mushroom scale: at scale 2, x falls in -3 to 1.4 and y in
            // 6 to 8 above the player.
            x = Random.Range(offsetMin * PersistentSingleton<GameManager>.Instance.Player.MushroomScale, offsetMax * PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
            y = Random.Range(heightMin * PersistentSingleton<GameManager>.Instance.Player.MushroomScale, heightMax * PersistentSingleton<GameManager>.Instance.Player.MushroomScale);
            s = Mathf.Clamp(Random.Range(scaleMin, scaleMax), 0, scaleMax);

            Vector2 pos = new Vector2((playerTransform.position.x + x), (playerTransform.position.y + y));
            var newBalloon = Instantiate(balloonPrefab, pos, playerTransform.rotation, transform);
            balloons.Add(newBalloon);
            var joint = newBalloon.GetComponent<DistanceJoint2D>();
            // The same factor s scales both the joint anchor and the sprite, so the string still
            // meets the balloon where it is drawn.
            joint.anchor *= s;
            // The string attaches to the player at the balloon's own horizontal offset, at the
            // player's pivot height.
            joint.connectedAnchor = new Vector2(x, 0);
            joint.connectedBody = playerTransform.GetComponent<Rigidbody2D>();
            var r = newBalloon.GetComponent<SpriteRenderer>();
            // Each later balloon sorts one lower (0, -1, -2, …), so the first one created is drawn
            // on top.
            r.sortingOrder -= sortingOffset;

            var l = newBalloon.GetComponent<LineRenderer>();
            l.sortingLayerName = newBalloon.GetComponent<SpriteRenderer>().sortingLayerName;
            // The string sorts one below its balloon in the same layer, so it is drawn behind the
            // sprite.
            l.sortingOrder = newBalloon.GetComponent<SpriteRenderer>().sortingOrder - 1;
            sortingOffset++;

            // Hue is any value, saturation 0 to 0.3 and value 0.5 to 1.
            newBalloon.GetComponent<SpriteRenderer>().color = Random.ColorHSV(0, 1, 0, 0.3f, 0.5f, 1);
            newBalloon.transform.localScale *= s;
        }
    }

    void OnEnable()
    {
        Create();
    }

    void OnApplicationQuit()
    {
        isApplicationQuitting = true;
    }

    void OnDisable()
    {
        if (!isApplicationQuitting)
        {
            // This walks the child transforms rather than the list, so every child object gets a
            // pop effect.
            foreach (Transform balloon in transform)
            {
                Instantiate(PersistentSingleton<EffectsManager>.Instance.BalloonPopFx, balloon.position, balloon.rotation);
                Destroy(balloon.gameObject);
            }

            AudioManager.PlaySound(playerTransform.position, "powerup_balloons_pop", false);
        }
    }

    public void Pop()
    {
        // Three quarters of the balloons pop, truncated, and they are taken from the end of the
        // list: 3 balloons leave 1, and a single balloon pops none.
        int poppedBalloonCount = (int)(balloons.Count * 0.75f);

        for (int i = 0; i < poppedBalloonCount; i++)
        {
            Instantiate(PersistentSingleton<EffectsManager>.Instance.BalloonPopFx, Utils.Last(balloons).transform.position, Utils.Last(balloons).transform.rotation);
            Destroy(Utils.Last(balloons));
            // The balloon is removed from the list right after Destroy, so Update no longer draws
            // its string.
            balloons.RemoveAt(balloons.Count - 1);
        }

        AudioManager.PlaySound(playerTransform.position, "powerup_balloons_pop", false);
    }

    void Update()
    {
        foreach (var item in balloons)
        {
            var line = item.GetComponent<LineRenderer>();
            // Both string ends are the joint anchors added to the world positions of the player
            // and the balloon.
            var playerAnchor = item.GetComponent<DistanceJoint2D>().connectedAnchor + new Vector2(playerTransform.position.x, playerTransform.position.y);
            var balloonAnchor = item.GetComponent<DistanceJoint2D>().anchor + new Vector2(item.transform.position.x, item.transform.position.y);

            line.SetPosition(0, playerAnchor);
            line.SetPosition(1, balloonAnchor);
        }
    }
}
