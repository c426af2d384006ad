/*
 * Shows a panel and fades it out. openTooltip activates FadePanel and sets its alpha to 100;
 * Update then eases the alpha toward zero each frame and deactivates the panel once alpha falls
 * below 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TooltipFader : MonoBehaviour
{
    public Image FadePanel;
    public float speed;

    /// <summary>
    /// True from openTooltip until the panel is hidden; Update does nothing while it is false.
    /// </summary>
    private bool activeFade;

    Color color = new Color();

    // Update is called once per frame
    void Update()
    {
        if (activeFade == true)
        {
            color = FadePanel.color;
            // Lerp clamps its factor to 1, so speed × deltaTime ≥ 1 drops alpha to 0 in one frame.
            // With speed 5 and 0.02 s frames, alpha shrinks 10% per frame (100, 90, 81) and falls
            // below 1 after 44 frames.
            color.a = Mathf.Lerp(FadePanel.color.a, 0.0f, Time.deltaTime * speed);
            FadePanel.color = color;

            if (FadePanel.color.a < 1.0f)
            {
                activeFade = false;
                FadePanel.gameObject.SetActive(false);
            }
        }



    }
    public void openTooltip()
    {
        FadePanel.gameObject.SetActive(true);
        activeFade = true;
        color = FadePanel.color;
        // Starting far above 1 gives the fade room to run before the check in Update hides the
        // panel.
        color.a = 100.0f;
        FadePanel.color = color;

    }
}
