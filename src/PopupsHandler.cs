/*
 * Shows one message popup: ShowPopup sets the text and activates the popup object, and the close
 * button, wired in Start, hides it again; Awake stores this instance in Instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupsHandler : MonoBehaviour
{
    public static PopupsHandler Instance;

    [SerializeField] private GameObject Popup;
    [SerializeField] private TextMeshProUGUI PopupText;
    [SerializeField] private Button ClosePopupButton;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        ClosePopupButton.onClick.AddListener(() => Popup.SetActive(false));
    }

    public void ShowPopup(string Message)
    {
        PopupText.text = Message;
        Popup.SetActive(true);
    }
}
