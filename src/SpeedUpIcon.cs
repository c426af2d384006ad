using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class SpeedUpIcon : MonoBehaviour
{
    private Button _thisButton;
    private Image _thisImage;
    public Sprite activatedSprite;

    Controls controls;
    // Use this for initialization
    void Start()
    {
        _thisButton = GetComponent<Button>();
        _thisImage = GetComponent<Image>();
        controls = GameObject.Find("Controls").GetComponent<Controls>();
    }

    // Update is called once per frame
    void Update()
    {

        if (Time.timeScale == controls.maxSpeedUpRate)
        {
            _thisImage.overrideSprite = activatedSprite;
        }
        else
        {
            _thisImage.overrideSprite = null;

        }

    }
}
