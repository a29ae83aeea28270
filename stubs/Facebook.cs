// Stand-in for the Facebook SDK for Unity (a sign-in service): Init completes only when the host says the game runs inside Facebook; nobody can sign in here.
using System;
using System.Collections.Generic;

namespace Facebook
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isGameShown);

    public delegate void FacebookDelegate(FBResult result);

    public class FBResult
    {
    }

    public static class FB
    {
        public static bool insideFacebook;

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            if (insideFacebook) onInitComplete();
        }

        public static void Login(string scope, FacebookDelegate callback)
        {
            Console.WriteLine("FB.Login " + scope);
            callback(new FBResult());
        }

        public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
        {
        }
    }
}
