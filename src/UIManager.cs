/*
 * Switches between the main menu and the game search canvas; ToggleGameSearchCanvas changes only
 * the search canvas and leaves the menu as it is.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    [SerializeField] private GameObject MainMenu;
    [SerializeField] private GameObject GameSearchCanvas;

    private void Awake()
    {
        Instance = this;
    }

    public void OpenMainMenu()
    {
        GameSearchCanvas.SetActive(false);
        MainMenu.SetActive(true);
    }

    public void ToggleGameSearchCanvas(bool Active)
    {
        GameSearchCanvas.SetActive(Active);
    }
}
