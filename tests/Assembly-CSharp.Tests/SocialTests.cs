using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Elvevik.Social;
using OnlineStudio.Facebook;
using UnityEngine;
using Xunit;

public class SocialTests
{
    [Fact]
    public void SharingProgressOnFacebookPostsTheSocialisedTextWithThePlayerAndGameNames()
    {
        string webHost = Host.WebHost;
        using (Game game = new Game())
        {
            game.ToMenu();
            Host.WebHost = "http://127.0.0.1:9"; // the network is reachable (Facebook's stand-in asks nothing of it)
            List<string> results = new List<string>();

            SocialManager.Instance.Share("ID_PROGRESS", (ok, method) => results.Add(ok + " " + method), null);
            game.Frames(3);
            UICamera.Tap(GameObject.Find("FacebookButton"));
            game.Frames(3);

            string player = Environment.UserName;
            Assert.StartsWith("dialog\n" + player + " is racing in F1 Challenge\n" + player + " is earning stars in F1 Challenge #F1Challenge.", RGFacebook.Instance.Posts.Last());
            Assert.Equal(new[] { "True Facebook" }, results);
            Assert.Null(GameObject.Find("FacebookButton"));
        }
        Host.WebHost = webHost;
    }

    [Fact]
    public void ATurnedDownSignInLetsTheBootGoOnNowAndAtTheNextStart()
    {
        using (Game game = new Game())
        {
            PlayGameServices.RefuseNextSignIn();
            game.ToMenu();
            Assert.Contains("authenticationFailedEvent", game.Output);

            // the next start, in which the player's refusal stands, so no sign-in is asked for
            Host.Reset();
            Scenes.Register();
            Host.LoadScene(Scenes.First, false);
            game.ToMenu();

            Assert.Contains("user cancelled", game.Output);
            Assert.Equal(2, Regex.Matches(game.Output, "HSM exit Root/Boot/AuthenticateToSocialPlatform").Count);
            Assert.Equal(2, Regex.Matches(game.Output, "HSM enter Root/FrontEnd/Menu(?!/)").Count);
            Assert.False(PlayGameServices.isSignedIn());
        }
    }
}
