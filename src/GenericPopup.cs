/*
 * Single-use message popup with a header, a message and buttons. Set fills it in, adds the
 * buttons, tilts and nudges it by a random amount and shows it. It destroys itself once hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GenericPopup : UIScreen
{
    public Text headerText;
    public Text messageText;
    public Transform buttonContainer;
    public Button buttonPrefab;

    public float randomRotation = 40;
    public float randomPosition = 1;

    public void Set(string header, string message, UnityAction onYes = null, UnityAction onNo = null)
    {
        headerText.text = header;
        messageText.text = message;
        // The Yes button exists only when onYes is given; its callback runs before Back because
        // listeners fire in the order they were added.
        if (onYes != null)
        {
            var buttonY = Instantiate(buttonPrefab, buttonContainer, false);
            buttonY.GetComponentInChildren<Text>().text = "Yes";
            buttonY.onClick.AddListener(onYes);
            buttonY.onClick.AddListener(Back);
        }
        // A second button always exists. It reads "Ok" when no callbacks were given and "No"
        // otherwise, and it always closes the popup.
        var buttonN = Instantiate(buttonPrefab, buttonContainer, false);
        if (onNo != null)
        {
            buttonN.onClick.AddListener(onNo);
        }
        if (onNo == null && onYes == null)
            buttonN.GetComponentInChildren<Text>().text = "Ok";
        else
            buttonN.GetComponentInChildren<Text>().text = "No";

        buttonN.onClick.AddListener(Back);


        // Example: randomRotation 40 gives a tilt between -20 and 20 degrees, and randomPosition 1
        // shifts each axis by up to 0.5.
        transform.Rotate(new Vector3(0, 0, Random.Range(-randomRotation / 2, randomRotation / 2)));
        transform.Translate(new Vector3(Random.Range(-randomPosition / 2, randomPosition / 2), Random.Range(-randomPosition / 2, randomPosition / 2), 0));

        Show();
    }

    public override void Back()
    {
        Hide();
        base.Back();
    }

    protected override void OnHidden()
    {
        base.OnHidden();
        Destroy(this.gameObject);
    }
}
