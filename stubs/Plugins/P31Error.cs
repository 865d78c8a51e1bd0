// Stand-in for Prime31's P31Error: an error a plug-in reports.
namespace Prime31
{
	public class P31Error
	{
		public string message;
	}
}
