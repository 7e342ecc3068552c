/*
 * Shows or hides an indicator object every frame to match Unity's reachability status. The
 * indicator is visible only while the device reports that no network is reachable.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkConnection : MonoBehaviour
{
    public static NetworkConnection Instance;
    [SerializeField] private GameObject UnreachableIndicator;

    private void Awake()
    {
        Instance = this;
    }
    private void Update()
    {
        UnreachableIndicator.SetActive(Application.internetReachability == NetworkReachability.NotReachable);
    }

    public static bool IsAvailableNetworkActive()
    {
        return true;
    }
}
