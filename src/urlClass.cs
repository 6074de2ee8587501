using System;
using System.IO;
using System.Net;

namespace dalririo
{
    public static class urlClass
    {
        /// <summary>
        /// Body of a GET of url with query appended to it as further query text, or "" when the
        /// request fails.
        /// </summary>
        public static string getMISUrl(string url, string query)
        {
            try
            {
                WebRequest httpReq = WebRequest.Create(url + query);
                using (WebResponse httpResp = httpReq.GetResponse())
                using (StreamReader httpRdr = new StreamReader(httpResp.GetResponseStream()))
                    return httpRdr.ReadToEnd();
            }
            catch (Exception) { return string.Empty; }
        }
    }
}
