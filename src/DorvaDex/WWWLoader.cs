namespace DorvaDex
{
    public class WWWLoader
    {
        /// <summary>
        /// Starts the download of url; the caller yields on the request until it is done.
        /// </summary>
        public UnityEngine.WWW Begin(string url)
        {
            return new UnityEngine.WWW(url);
        }
    }
}
