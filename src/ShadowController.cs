/*
 * Runs in the editor as well as in play, copying its two shadow flags to every renderer below this
 * object but not to its own. It applies them on enable and whenever a flag differs from its cache
 * in Update. Outside the editor, ScanChildren returns at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShadowController : MonoBehaviour 
{
	public bool castShadows = false;
	/// <summary>
	/// The caches start false, so while both flags stay false Update never rescans.
	/// </summary>
	private bool _castShadowsCache;
	public bool receiveShadows = false;
	private bool _receiveShadowsCache;

	// Use this for initialization
	void OnEnable () 
	{
		ScanChildren( transform );
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( castShadows != _castShadowsCache || receiveShadows != _receiveShadowsCache )
		{
			ScanChildren( transform );
			_castShadowsCache = castShadows;
			_receiveShadowsCache = receiveShadows;
		}
	}
	
	private void ScanChildren ( Transform tr )
	{
		if ( tr.childCount == 0 || !Application.isEditor ) return;
		for ( int i = tr.childCount - 1; i >= 0; i-- )
		{
			SetState( tr.GetChild( i ).gameObject ); 
			ScanChildren( tr.GetChild( i ).transform );
		}
	}

	private void SetState ( GameObject go ) 
	{
		if ( go.renderer != null )
		{
			go.renderer.castShadows = castShadows;
			go.renderer.receiveShadows = receiveShadows;
		}		
	}
}
