using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LinkButton : MonoBehaviour {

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
#if UNITY_IOS
        Application.OpenURL(iOSLinkURL);
#else
        Application.OpenURL(androidLinkURL);
#endif
    }
}
