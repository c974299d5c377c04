/*
 * Draws a button that sets the status text and logs an unlocked-achievement app event through the
 * Facebook SDK. The event carries no numeric value and one description parameter. It also writes a
 * log line that points to the app's analytics page, built from FB.AppId.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;
    using Facebook.Unity;
    using System.Collections.Generic;

		internal class AppEvents : MenuBase
		{
			protected override void GetGui()
			{				
					if (this.Button("Log FB App Event"))
					{                   
                        this.Status = "Logged FB.AppEvent";
                        var cName = AppEventName.UnlockedAchievement;
                        // A null value logs the event without a numeric value.
                        float? value = null;
                        var desc = new Dictionary<string,object>();
                            desc.Add(AppEventParameterName.Description, "Clicked 'Log AppEvent' button");
                        FB.LogAppEvent (
                            cName,
                            value,
                            desc
                        );                    
                        LogView.AddLog("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
					}
			}
		}
}
