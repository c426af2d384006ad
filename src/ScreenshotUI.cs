/*
 * Shows or hides this object each frame according to isShowNeed, and prepares screenshot posts.
 * TakeScreenshot captures the screen through AppState and shows the image in postDialog. It sets
 * the dialog title from Vocabulary text 0 for FB or 1 for VK, and sets a one-shot handler on the
 * post button in place of any earlier one. The handler unsubscribes itself, then posts the message
 * text to that network's wall; any other socType opens the dialog with no handler.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScreenshotUI : MonoBehaviour
{
    public enum SocialType
    {
        VK = 0,
        FB,
        Twitter
    }

    public bool isShowNeed = false;
    public MsgEditorBtns postDialog;

    private Texture2D screenshot;

    private Vocabulary thisVoc;

    void Start()
    {
        gameObject.SetActive(isShowNeed);
        thisVoc = GetComponent<Vocabulary>();
    }

    void Update()
    {
        // Once this deactivates the object, Update stops running, so turning isShowNeed back on
        // has no effect until something else activates the object.
        gameObject.SetActive(isShowNeed);
    }

    public void TakeScreenshot(string socType)
    {
        AppState.TakeScreenshot();

        Debug.Log("post screenshot to " + socType);
        screenshot = AppState.screenShot;
        postDialog.textureField.texture = screenshot;

        switch (socType)
        {
            case "FB":
                postDialog.OnPostBtnClick = PostScrenshotFB;
                postDialog.title.text = thisVoc.text[0];
                break;
            case "VK":
                postDialog.OnPostBtnClick = PostScreenshotVK;
                postDialog.title.text = thisVoc.text[1];
                break;
        }
        
        postDialog.gameObject.SetActive(true);
    }

    void PostScrenshotFB()
    {
        // Unsubscribed first, so one click posts once and the next TakeScreenshot starts with no
        // old handler.
        postDialog.OnPostBtnClick -= PostScrenshotFB;

        FBSocial.instance.postOnWall(postDialog.mesageTextField.text);
    }

    void PostScreenshotVK()
    {
        postDialog.OnPostBtnClick -= PostScreenshotVK;
        VkSocial.instance.postOnWall(postDialog.mesageTextField.text);
    }
}
