using UnityEngine;

/// <summary>
/// A player on a social network (the player too) with the score and picture shown in the game.
/// </summary>
public class SocialFriend
{
	public string UserId;
	public string Name;
	public int Score;
	public Texture2D Image;
	public bool ImageLoaded;

	public SocialFriend(string userId, string name, int score, Texture2D image, bool imageLoaded, bool isMe)
	{
		UserId = userId;
		Name = name;
		Score = score;
		Image = image;
		ImageLoaded = imageLoaded;
	}

	// Short enough for the target score panel.
	public string CroppedName
	{
		get { return Name.Length > 12 ? Name.Substring(0, 11) + "." : Name; }
	}

	public void OnImageFetched(Texture2D texture)
	{
		// A failed fetch keeps the picture already set (the default avatar for the player).
		if (texture != null)
		{
			Image = texture;
			ImageLoaded = true;
		}
	}
}
