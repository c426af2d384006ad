/*
 * Posts text with an image to the VK wall through VkApi. Without an image id, postOnWall first
 * runs an upload chain: it gets an upload server, uploads the stored screenshot, saves the photo
 * and feeds its id back. Then wall.post runs, and the completion action fires on a post_id. Each
 * step's handler joins the shared VkResponseRecieved event and leaves it first, so steps must run
 * one at a time. Pending actions live in fields, so a second post started mid-chain replaces the
 * first one's.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.MiniJSON;

using com.playGenesis.VkUnityPlugin;

using Soomla.Profile;

using UnityEngine;



public class VkSocial : MonoBehaviour
{

  private static VkSocial _instance;
  public static string ApiAddress = "https://api.vk.com/method/";

  private Action OnPostComplete;
  private OnImageUploaded OnImageReady;

  public VkApi apiObject;  // Needed for Vk. The two objects are used for different pars of plugin
  public Downloader vkDownloader;
  private string responseText;

  /// <summary>
  /// Returns null with an error log until an instance has run Awake; the last instance to wake is
  /// the one returned.
  /// </summary>
  public static VkSocial instance
  {
    get
    {
      if (_instance == null)
      {
        Debug.LogError("Trying to use non initialized VkSocial");
      }
      return _instance;
    }
  }

  void Awake()
  {
    _instance = this;
    apiObject = GetComponent<VkApi>();
    vkDownloader = GetComponent<Downloader>();
    DontDestroyOnLoad(this);
  }

  /// <summary>
  /// An empty imageUri diverts to the upload chain, which later calls back here with the saved
  /// photo id.
  /// </summary>
  public void postOnWall(string text, string imageUri, Action OnPostComplete = null)
  {
    if (string.IsNullOrEmpty(imageUri))
    {

      Debug.Log("postOnWall(string text, Action OnPostComplete = null)");
      postOnWall(text, OnPostComplete);
      return;
    }
    // Kept in a field so PostResponseHandler can reach it after the asynchronous call.
    this.OnPostComplete = OnPostComplete;
    apiObject.VkResponseRecieved += PostResponseHandler;

    var request = ApiAddress + "wall.post?message="
                  + WWW.EscapeURL(text)
                  + "&attachments=" + imageUri
                  + "&access_token=" + VkApi.currentToken.access_token;

    StartCoroutine(apiObject.Call(request, VkApiMethods.wall_post));
  }

  public void postOnWall(string text, Action OnPostComplete = null)
  {

    // Captures text and callback so the id delivered at the end of the upload resumes this same
    // post.
    OnImageReady = (string imageId) =>
    {
      postOnWall(text, imageId, OnPostComplete);
    };
    UploadImageForPost();
  }

  /// <summary>
  /// A null response ends the chain silently and the completion action never runs; success needs a
  /// response object holding post_id.
  /// </summary>
  private void PostResponseHandler(object sender, VkResponseArgs e)
  {
    apiObject.VkResponseRecieved -= PostResponseHandler;
    if (e.response == null)
    {
      return;
    }
    Dictionary<string, object> data = Json.Deserialize(e.response) as Dictionary<string, object>;

    if (data.ContainsKey("response"))
    {
      Dictionary<string, object> response = data["response"] as Dictionary<string, object>;
      if (response != null && response.ContainsKey("post_id"))
      {
        if (OnPostComplete != null)
        {
          OnPostComplete();
        }
      }
    }
  }

  public void UploadImageForPost()
  {
    apiObject.VkResponseRecieved += OnUploadPhotoServerResponse;
    var request = ApiAddress + "photos.getWallUploadServer?group_id=" + VkApi.currentToken.user_id + "&access_token=" + VkApi.currentToken.access_token;
    StartCoroutine(apiObject.Call(request, VkApiMethods.docs_getWallUploadServer));
  }

  /// <summary>
  /// The upload starts only when the response includes upload_url; otherwise the chain stops here.
  /// </summary>
  private void OnUploadPhotoServerResponse(object sender, VkResponseArgs e)
  {
    apiObject.VkResponseRecieved -= OnUploadPhotoServerResponse;
    if (e.response == null)
    {
      return;
    }
    Dictionary<string, object> data = Json.Deserialize(e.response) as Dictionary<string, object>;

    if (data.ContainsKey("response"))
    {
      Dictionary<string, object> imageData = data["response"] as Dictionary<string, object>;
      if (imageData != null && imageData.ContainsKey("upload_url"))
      {
        StartCoroutine(UploadPhoto(imageData["upload_url"].ToString()));
      }
    }
  }

  /// <summary>
  /// Uses the stored AppState screenshot as PNG unless bytes are passed. Yielding on WWW waits for
  /// the multipart upload; its server, photo and hash fields then go into photos.saveWallPhoto.
  /// </summary>
  private IEnumerator UploadPhoto(string url, byte[] photo = null)
  {
    if (photo == null)
    {
      photo = AppState.screenShot.EncodeToPNG();
    }

    WWWForm uploadForm = new WWWForm();

    uploadForm.AddBinaryData("photo", photo);
    WWW request = new WWW(url, uploadForm);
    yield return request;

    // A reply that is not a JSON object stops the chain.
    Dictionary<string, object> postResult = Json.Deserialize(request.text) as Dictionary<string, object>;
    if (postResult == null)
    {
      yield break;
    }
    
    var postRequest = ApiAddress + "photos.saveWallPhoto?server="
                      + postResult["server"]
                      + "&user_id=" + VkApi.currentToken.user_id
                      + "&group_id=" + VkApi.currentToken.user_id
                      + "&photo=" + postResult["photo"]
                      + "&hash=" + postResult["hash"]
                      + "&access_token=" + VkApi.currentToken.access_token;

    apiObject.VkResponseRecieved += OnUploadPhotoResponse;
    StartCoroutine(apiObject.Call(postRequest, VkApiMethods.photos_saveWallPhot));
    yield return null;
  }

  private void OnUploadPhotoResponse(object sender, VkResponseArgs e)
  {
    apiObject.VkResponseRecieved -= OnUploadPhotoResponse;
    if (e.response == null)
    {
      return;
    }
    Dictionary<string, object> data = Json.Deserialize(e.response) as Dictionary<string, object>;

    if (data.ContainsKey("response"))
    {
      // Only the first saved photo's id is passed on, through the OnImageReady set by the
      // text-only postOnWall.
      var savedPhotos = data["response"] as List<object>;
      if (savedPhotos != null)
      {
        Dictionary<string, object> imageData = savedPhotos[0] as Dictionary<string, object>;
        Debug.Log("imageData != null: " + !(imageData == null));
        if (imageData != null && imageData.ContainsKey("id") && OnImageReady != null)
        {
          OnImageReady(imageData["id"].ToString());
        }
      }
    }
  }

  private byte[] TakeScreenshot()
  {
    Camera camera = Camera.main;
    int resWidth = Screen.width;
    int resHeight = Screen.height;
    RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
    camera.targetTexture = rt;
    Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
    camera.Render();
    RenderTexture.active = rt;
    screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
    camera.targetTexture = null;
    RenderTexture.active = null;
    Destroy(rt);
    return screenShot.EncodeToPNG();
  }

  /// <summary>
  /// Receives the saved photo's id as a string.
  /// </summary>
  private delegate void OnImageUploaded(string imageId);
}
