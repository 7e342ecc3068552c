/*
 * Binds the end screen's Home button to a click sound and the game manager's scene-unload
 * coroutine. The coroutine runs on this component, so it stops if this object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class LudoEndGameUI : MonoBehaviour
    {
        public static LudoEndGameUI Instance;

        [SerializeField]
        private Button HomeButton;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            HomeButton.onClick.AddListener(OnHomeButtonClicked);
        }

        public void OnHomeButtonClicked()
        {
            SoundsManager.Instance.PlaySound(SoundsManager.AppSounds.ButtonClick);
            StartCoroutine(LudoGameManager.Instance.UnloadScene());
        }
    }
}
