// Stand-in for the Android immersive-mode plug-in: supported; records whether it is on.
public class ImmersiveMode
{
	public static bool isOn;

	public static bool supported = true;

	public static bool SupportsImmersive() { return supported; }

	public static void AddCurrentActivity() { isOn = true; }

	public static void Clear() { isOn = false; }
}
