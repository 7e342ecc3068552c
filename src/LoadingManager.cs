/*
 * Shows the loading panel and starts the Photon connection when the scene starts.
 * OnPhotonConnected later hides that panel and opens the main menu.
 */
using Photon.Pun;
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    public static LoadingManager Instance;

    [SerializeField] private GameObject LoadingPanel;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        LoadingPanel.SetActive(true);
        PhotonNetwork.ConnectUsingSettings();
    }

    public void OnPhotonConnected()
    {
        LoadingPanel.SetActive(false);
        UIManager.Instance.OpenMainMenu();
    }
}
