/*
 * Draws a health bar for _targetUnit with IMGUI at the screen position of the object it is
 * attached to. Start copies the sprite's pixels into a standalone texture. Each OnGUI draws a
 * black frame of _size and then a coloured bar inside it, clipped to a width in proportion to
 * health over base health. A box with the health number can also be drawn above the bar, and
 * nothing is drawn while time is paused.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public Unit _targetUnit;
    public bool _isNumbersNeed;

	public Sprite sprite;
    public Vector2 _size = new Vector2(30, 5);
    public Vector2 _shift = Vector2.zero;
    public Color _color = Color.white;
    private Transform _targetTransform;
	private Texture2D _tex;

	// Use this for initialization
	void Start()
	{
		_targetTransform = gameObject.transform;
		// GUI.DrawTexture draws a whole texture, so only the sprite's textureRect area is copied
		// out; reading pixels needs the source texture to be readable.
		_tex = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
		Color[] colors = sprite.texture.GetPixels((int)sprite.textureRect.x, (int)sprite.textureRect.y,
								(int) sprite.textureRect.width, (int)sprite.textureRect.height);

		_tex.SetPixels(colors);
		_tex.Apply();
	}

    void OnGUI()
    {
        if (Time.timeScale == 0)
        {
            return;
        }
        _targetTransform = gameObject.transform;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(_targetTransform.position);
        // GUI y runs down from the top of the screen while screen y runs up, hence Screen.height
        // minus y; a positive _shift.y moves the bar up.
        Vector2 point = new Vector2(screenPos.x + _shift.x, Screen.height - screenPos.y - _shift.y);
        // Example: health 30 over base health 120 gives 0.25, so with _size.x of 30 the inner bar
        // is 30 * 0.25 - 2 = 5.5 pixels wide.
        float healthRatio = _targetUnit.health/_targetUnit._baseHealth;
        if (_isNumbersNeed)
        {
            // The 24-pixel-high number box sits directly above the bar.
            GUI.BeginGroup(new Rect(point.x, point.y - 24f - _size.y, _size.x, _size.y + 26f));
            GUI.Box(new Rect(0f, 0f, _size.x, 24f), _targetUnit.health.ToString());
            GUI.EndGroup();
        }
        GUI.BeginGroup(new Rect(point.x, point.y, _size.x, _size.y));
        GUI.color = Color.black;
        GUI.DrawTexture(new Rect(0f, 0f, _size.x, _size.y), _tex);
        // The inner group is inset 1 pixel on each side and clips the full-size texture drawn in
        // it, which leaves a black border showing around the coloured fill.
        GUI.BeginGroup(new Rect(1f, 1f, _size.x*healthRatio - 2f, _size.y - 2f));
        GUI.color = _color;
        GUI.DrawTexture(new Rect(0f, 0f, _size.x, _size.y), _tex);
        GUI.EndGroup();
        GUI.EndGroup();
    }
}
