/*
 * Snaps a horizontal ScrollRect's content to evenly spaced pages along x, each delta apart from
 * where the content starts. OnBeginDrag stops any snapping and records where the drag began.
 * OnEndDrag picks a page from the release point and sets destination. Slide steps one page within
 * minPos..maxPos. Update then moves the content toward destination each frame until it lands.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollBestiary : MonoBehaviour, IEndDragHandler, IBeginDragHandler
{

    public float delta;
    [SerializeField]
    private int minPos;
    [SerializeField]
    private int maxPos;
    private int nowPos;
    private int nextPos;
    private float posAtEndDrag;
    private float posAtStartDrag;
    private float destination;
    private float posOfFirst;
    private bool needLerp;
    private ScrollRect scrollRect;
    public float timeLerping = 1;
    // Use this for initialization
    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
        posAtEndDrag = scrollRect.content.localPosition.x;
        destination = scrollRect.content.localPosition.x;
        posOfFirst = scrollRect.content.localPosition.x;
    }

    // Update is called once per frame
    void Update()
    {
        if (scrollRect.content.localPosition.x != destination && needLerp)
        {
            if (Mathf.Round(scrollRect.content.localPosition.x) == destination)
                if ((int) scrollRect.content.localPosition.x - scrollRect.content.localPosition.x > 0.9f
                    || (int) scrollRect.content.localPosition.x - scrollRect.content.localPosition.x < 0.1f)
                {
                    scrollRect.content.localPosition = new Vector3(destination, 0, 0);
                    nowPos = nextPos;
                    return;
                }
            // timeLerping is the Lerp fraction applied per frame, not a duration; a value of 1
            // jumps straight to destination.
            scrollRect.content.localPosition = new Vector3(Mathf.Lerp(scrollRect.content.localPosition.x, destination, timeLerping), 0, 0);

        }
        else
        {
            needLerp = false;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        posAtEndDrag = scrollRect.content.localPosition.x;
        // Page index from the release point; e.g. posOfFirst 0, delta 100, released at -250 gives
        // 2.5.
        var tempValue = (posOfFirst - posAtEndDrag) / delta;
        var rightSlide = (posAtEndDrag - posAtStartDrag) < 0;
        var isMore = tempValue - (int)tempValue > 0;
        // A leftward drag (content x fell) rounds a partial page up, so 2.5 becomes page 3 and
        // destination -300; otherwise it truncates to page 2 and -200.
        if (isMore && rightSlide)
        {
            nextPos = (int)tempValue + 1;
        }
        else
        {
            nextPos = (int)tempValue;
        }
        // A tap without movement leaves destination unchanged.
        if (posAtEndDrag != posAtStartDrag)
        {
            destination = posOfFirst - nextPos * delta;
            needLerp = true;
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        needLerp = false;
        posAtStartDrag = scrollRect.content.localPosition.x;
    }
    public void Slide(bool rightSlide)
    {
        nextPos += rightSlide ? 1 : -1;
        // An out-of-range step is undone, so nextPos stays within minPos..maxPos.
        if (nextPos > maxPos || nextPos < minPos)
        {
            nextPos -= rightSlide ? 1 : -1;
            return;
        }
        destination = posOfFirst - nextPos * delta;
        needLerp = true;
    }
}
