/*
 * Button handlers for a message editor panel. Posting invokes the OnPostBtnClick callback if one
 * is assigned, cancelling does not, and both then hide the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MsgEditorBtns : MonoBehaviour 
{
	public string SocNetName;
	public InputField mesageTextField;
	public RawImage textureField;

	public Text title;

	public System.Action OnPostBtnClick;

	public void SendMessageBtn()
	{
		if(this.OnPostBtnClick != null)
		{
			this.OnPostBtnClick();
		}
		this.gameObject.SetActive(false);
	}

	public void CancelBtn()
	{
		this.gameObject.SetActive(false);
	}
}
