/// <summary>
/// A single static flag, active, which starts as true.
/// </summary>
public static class CamController
{
	public static bool active = true;
}
