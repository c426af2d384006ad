/*
 * Shows or hides a panel by setting each direct child active or inactive while leaving the object
 * itself alone. ShowHideOne also tracks the state so that Switch can toggle it.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour
{
	public virtual void Show()
	{
		SetChildrenActive(true);
	}

	public virtual void Hide()
	{
		SetChildrenActive(false);
	}

	protected void SetChildrenActive(bool active)
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(active);
	}
}

public class ShowHideOne : ShowHide
{
	public bool shownNow = false;

	public override void Show()
	{
		base.Show();
		shownNow = true;
	}

	public override void Hide()
	{
		base.Hide();
		shownNow = false;
	}

	public void Switch()
	{
		if (shownNow)
			Hide();
		else
			Show();
	}
}
