// Stand-in for Prime31's audience of published posts.
namespace Prime31
{
	public enum FacebookSessionDefaultAudience { Everyone }
}
