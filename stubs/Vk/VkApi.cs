// Stand-in for the VK Unity plug-in (com.playGenesis.VkUnityPlugin, not available here); API calls are real HTTP requests.
using System;
using System.Collections;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
	public enum VkApiMethods { wall_post, docs_getWallUploadServer, photos_saveWallPhot }

	public class VKToken
	{
		public string access_token;
		public string user_id;
	}

	public class VkResponseArgs : EventArgs
	{
		public string response;
		public string error;
		public VkApiMethods method;
	}

	public class VkApi : MonoBehaviour
	{
		// The stand-in sign-in: a signed-in user with a fresh access token.
		public static VKToken currentToken = new VKToken { access_token = Guid.NewGuid().ToString("N"), user_id = "1" };

		public event EventHandler<VkResponseArgs> VkResponseRecieved;

		public IEnumerator Call(string url, VkApiMethods method)
		{
			WWW request = new WWW(url);
			yield return request;
			bool failed = !string.IsNullOrEmpty(request.error);
			VkResponseArgs args = new VkResponseArgs { response = failed ? null : request.text, error = request.error, method = method };
			if (VkResponseRecieved != null) VkResponseRecieved(this, args);
		}
	}

	public class Downloader : MonoBehaviour { }
}
