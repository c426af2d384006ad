using UnityEngine;

public class VideoFlag : MonoBehaviour 
{

  public VideoFlag()
  {

  }

	void Start () 
        {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

        void OnDisable()
        {
        AppState.VideoAdMode = false;
        }
}
