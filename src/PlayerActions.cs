/// <summary>
/// One-time things the player has done; saved by SaveManager.
/// </summary>
public class PlayerActions
{
	public bool everLikedFacebook;
	public bool everFollowedTwitter;
	public bool everShownInitialControls;
}
