/*
 * Shows only the child named like the current language and keeps the last awakened instance so
 * UpdateImage can be called again.
 */
using UnityEngine;

public class ChooseLangBtn : MonoBehaviour
{
	private static ChooseLangBtn _instance;

	public static ChooseLangBtn GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		UpdateImage();
	}

	public void UpdateImage()
	{
		string lang = LanguageManager.currentLang.name;
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			child.SetActive(child.name == lang);
		}
	}
}
