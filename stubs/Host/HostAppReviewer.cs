// Stand-in for the phone's store review page (the device host hands an IAppReviewer to the game):
// a review is printed and recorded as done, in the host's settings file.
using System.Collections.Generic;
using BradaVik;
using UnityEngine;

public class HostAppReviewer : IAppReviewer
{
    readonly IPlatformHelper settings;
    public HostAppReviewer(IPlatformHelper settings) { this.settings = settings; }

    public bool IsAppReviewed
    {
        get { return settings.ReadSettings(new List<string> { "AppReviewed" }).ContainsKey("AppReviewed"); }
        set
        {
            if (value) settings.WriteSettings(new Dictionary<string, object> { { "AppReviewed", true } });
        }
    }

    public bool ReviewApp(string appGuid, bool skipIfReview)
    {
        Engine.Output("[review] store review page for app '" + appGuid + "'");
        IsAppReviewed = true;
        return true;
    }
}
