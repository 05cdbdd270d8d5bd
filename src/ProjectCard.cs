/*
 * Holds the UI references for a card with unlocked, locked and progress parts, plus the fill range
 * for ProgressImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProjectCard : MonoBehaviour
{
    public Text NameText;
    public Text TypeText;
    public Image Icon;

    public GameObject UnlockedParent;
    public GameObject LockedParent;
    public GameObject ProgressParent;

    public Image ProgressImage;
    public float MinFill = 0.095f;
    public float MaxFill = 0.91f;
}
