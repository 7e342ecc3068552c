/*
 * Shows and hides a message by animating a CanvasGroup's alpha, starting hidden. FadeOut shows the
 * message at once, holds it for a second and fades it out over one second. FadeIn starts hidden,
 * waits a second and fades in over half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Ludo
{
    [RequireComponent(typeof(CanvasGroup))]
    public class LudoFaderMessage : MonoBehaviour
    {
        public static LudoFaderMessage Instance;

        private CanvasGroup canvasGroup;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            canvasGroup = GetComponent<CanvasGroup>();

            canvasGroup.alpha = 0f;
        }

        public void FadeOut()
        {
            // Stopping any running fade first means a new call always overrides one still in
            // progress.
            StopAllCoroutines();
            canvasGroup.alpha = 1f;

            StartCoroutine(_FadeOut(1f));
        }

        public void FadeIn()
        {
            StopAllCoroutines();
            canvasGroup.alpha = 0f;

            StartCoroutine(_FadeIn(.5f));
        }

        IEnumerator _FadeOut(float FadeInDuration)
        {
            yield return new WaitForSeconds(1f);
            float time = 0f;

            float Alpha = canvasGroup.alpha;

            // The final assignment after the loop sets the exact end alpha, which the last lerp
            // step may not reach.
            while (time < FadeInDuration)
            {
                canvasGroup.alpha = Mathf.Lerp(Alpha, 0f, time / FadeInDuration);
                time += Time.deltaTime;
                yield return null;
            }
            canvasGroup.alpha = 0f;
        }

        IEnumerator _FadeIn(float FadeInDuration)
        {
            yield return new WaitForSeconds(1f);
            float time = 0f;

            float Alpha = canvasGroup.alpha;

            while (time < FadeInDuration)
            {
                canvasGroup.alpha = Mathf.Lerp(Alpha, 1, time / FadeInDuration);
                time += Time.deltaTime;
                yield return null;
            }
            canvasGroup.alpha = 1f;
        }
    }
}
