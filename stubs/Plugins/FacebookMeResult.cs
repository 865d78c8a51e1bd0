// Stand-in for Prime31's FacebookMeResult: the signed-in player's graph entry.
namespace Prime31
{
	public class FacebookMeResult
	{
		public string id, name;
	}
}
