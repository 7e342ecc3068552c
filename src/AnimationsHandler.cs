using UnityEngine;

/// <summary>
/// Slides its panel in from below when the panel opens.
/// </summary>
public class AnimationsHandler : MonoBehaviour
{
    [SerializeField] private Vector2 SlideOffset = new Vector2(0, -400);
    [SerializeField] private float SlideTime = 0.25f;
    private Vector2 OpenedPosition;

    private void Awake()
    {
        OpenedPosition = GetComponent<RectTransform>().anchoredPosition;
    }

    public void OnMainPanelOpened()
    {
        Lerp.LerpPosition(GetComponent<RectTransform>(), OpenedPosition + SlideOffset, OpenedPosition, SlideTime);
    }
}
