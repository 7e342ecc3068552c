/*
 * Runs UI tweens from a static class by starting coroutines on a helper MonoBehaviour that is
 * created on first use. LerpPosition moves a RectTransform's anchored position from a start point
 * to an end point over a given duration, one step per frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class Lerp
{
    public class LerpClass : MonoBehaviour { }
    public static LerpClass lerpClass;

    static void Init()
    {
        // Unity's overloaded bool check also treats a destroyed helper as missing, so a new one is
        // created if the old object was destroyed, for example on a scene unload.
        if (!lerpClass)
        {
            GameObject obj = new GameObject("Lerp Helper");
            lerpClass = obj.AddComponent<LerpClass>();
        }
    }

    public static void LerpPosition(RectTransform Object, Vector2 StartPos, Vector2 EndPos, float LerpTime)
    {
        Init();
        lerpClass.StartCoroutine(IE_LerpPos(Object, StartPos, EndPos, LerpTime));
    }
    static IEnumerator IE_LerpPos(RectTransform rect, Vector2 Start, Vector2 End, float LerpTime)
    {
        rect.anchoredPosition = Start;
        float ElapsedTime = 0;
        while (ElapsedTime <= LerpTime)
        {
            rect.anchoredPosition = Vector2.Lerp(Start, End, (ElapsedTime / LerpTime));
            ElapsedTime += Time.deltaTime;
            yield return null;
        }
        // On the last frame the elapsed time passes the duration, so the exact end point is set
        // here. With a duration of 0.5 s, the rect is halfway at 0.25 s.
        rect.anchoredPosition = End;
    }

    static IEnumerator IE_LerpFade(Image image, float Start, float end, float LerpTime)
    {
        Color startColor = image.color;

        var a = Start;
        startColor.a = a;
        var eTime = 0f;
        while (eTime <= LerpTime)
        {
            a = Mathf.Lerp(Start, end, eTime / LerpTime);
            startColor.a = a;
            image.color = startColor;
            eTime += Time.deltaTime;
            yield return null;
        }
        startColor.a = end;
        image.color = startColor;
    }
}
