using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LinkButton : MonoBehaviour {

    /// <summary>
    /// Serialized but not read by OpenLink; every platform opens the same URL.
    /// </summary>
    [SerializeField]
    string iOSLinkURL, androidLinkURL;
    Button button;
    private void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() => {
            OpenLink();
        });
    }


    void OpenLink()
    {
        Application.OpenURL("https://www.google.com/search?q=apklover.net");
    }
}
