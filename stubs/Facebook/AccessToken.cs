// Stand-in for the Facebook SDK's AccessToken (Facebook.Unity): there is never a current token, as nobody logs in.
namespace Facebook.Unity
{
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }
    }
}
