/*
 * On Start, walks every descendant depth-first and sets each UI Text's fontStyle to Normal. The
 * Text on this object itself is left unchanged.
 */
using UnityEngine;

using UnityEngine.UI;

// Force reset text style to Normal
public class ForceNormalText : MonoBehaviour 
{

	private void Start () 
	{
		Scan( transform );
	}

	private void Scan ( Transform tr )
	{
		if ( tr.childCount == 0 ) return;
		for ( int i = tr.childCount - 1; i >= 0; i-- )
		{
			GameObject obj = tr.GetChild( i ).gameObject;
			Text comp = obj.GetComponent<Text>();
			if ( comp != null ) comp.fontStyle = FontStyle.Normal;
			Scan( obj.transform );
		}
	}

}
