/*
 * Draws a button that requests the app link through the Facebook SDK. On mobile only, it adds a
 * button that fetches deferred app link data. Both report through HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;
    using Facebook.Unity;

		internal class AppLinks : MenuBase
		{
			protected override void GetGui()
			{
					if (this.Button("Get App Link"))
					{
                        FB.GetAppLink(this.HandleResult);
					}

                if (Constants.IsMobile)
                {
            		if (this.Button("Fetch Deferred App Link"))
    				{
                        FB.Mobile.FetchDeferredAppLinkData(this.HandleResult);
    				}
                }
			}
		}
}
