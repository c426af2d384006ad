// Stand-in for the Facebook SDK's FB class (plug-in not available here).
public delegate void InitDelegate();

public static class FB
{
	public static bool IsInitialized { get; private set; }

	public static void Init(InitDelegate onInitComplete, string appId)
	{
		IsInitialized = true;
		UnityEngine.Debug.Log("FB initialized for app " + appId);
		if (onInitComplete != null) onInitComplete();
	}
}
