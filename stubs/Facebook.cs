// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that cannot be reached here: no one
// is logged in unless a test sets IsLoggedIn, and a request is printed instead of sent.
using System;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        POST
    }

    public static class FB
    {
        public static bool IsLoggedIn;

        public static void API(string query, HttpMethod method)
        {
            Console.WriteLine(IsLoggedIn ? "FB " + method + " " + query : "FB error: not logged in for " + method + " " + query);
        }
    }
}
