// Stand-in for Prime31's FacebookManager: the Facebook plug-in's events.
using System;

namespace Prime31
{
	public class FacebookManager
	{
		public static Action sessionOpenedEvent, reauthorizationSucceededEvent;
		public static Action<P31Error> loginFailedEvent, reauthorizationFailedEvent, graphRequestFailedEvent, dialogFailedEvent;
		public static Action<string> dialogCompletedWithUrlEvent;
	}
}
