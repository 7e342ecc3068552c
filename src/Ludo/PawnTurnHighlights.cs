/*
 * Shows a pulsing turn highlight on a pawn. While the fade indicator is active, a coroutine grows
 * it from scale 0 to 7 and fades it from full to zero alpha over half a second, then starts itself
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ludo
{
    public class PawnTurnHighlights : MonoBehaviour
    {
        [SerializeField]
        private RectTransform RotatingInidcator;

        [SerializeField]
        private float RotationSpeed;

        [SerializeField]
        private GameObject FadeIndicator;

        public bool Togle;

        [SerializeField]
        private Color Red;

        [SerializeField]
        private Color Green;

        [SerializeField]
        private Color Yellow;

        [SerializeField]
        private Color Blue;

        private Image FadeImage;

        private void Start()
        {
            FadeImage = FadeIndicator.GetComponent<Image>();
            ToggleTurnIndicators(false);
        }
        /// <summary>
        /// Example: at 0.25 seconds alpha is 0.5 and scale is 3.5. The loop restarts only while the
        /// indicator object is still active.
        /// </summary>
        IEnumerator Fade()
        {
            float ElapsedTime = 0f;
            Color color = FadeImage.color;

            while (ElapsedTime <= 0.5f)
            {
                color.a = Mathf.Lerp(1, 0, ElapsedTime / 0.5f);
                float size = Mathf.Lerp(0, 7, ElapsedTime / 0.5f);
                FadeImage.color = color;
                FadeIndicator.GetComponent<RectTransform>().localScale = new Vector2(size, size);
                ElapsedTime += Time.deltaTime;
                yield return null;
            }

            if (FadeIndicator.activeSelf)
            {
                StartCoroutine(Fade());
            }
            yield return null;
        }

        /// <summary>
        /// Turning the highlight on activates the indicator and starts the pulse; turning it off
        /// hides the indicator and stops every coroutine on this component.
        /// </summary>
        public void ToggleTurnIndicators(bool Toggle)
        {
            FadeIndicator.SetActive(Toggle);

            if (Toggle == true)
            {
                StartCoroutine(Fade());
            }
            else
            {
                StopAllCoroutines();
            }
        }
    }
}
