/*
 * Posts the app's bundle identifier, together with an MD5 of it plus a fixed suffix, to a settings
 * URL. The JSON reply is parsed into a GameAdvertisementInfo. The download runs as a coroutine
 * that the caller starts, and it reports through the callback rather than a return value.
 */
namespace FenbeTec
{
    using System.Collections;
    using System.Security.Cryptography;
    using System.Text;
    using UnityEngine;

    public static class PriledexAdsUtils
    {
        public static IEnumerator DownloadAdsInfo(string url,
            System.Action<bool, GameAdvertisementInfo> onDownloaded)
        {
            var www = new WWWForm();
            www.AddField("gameBundle", Application.identifier);
            www.AddField("hash", GetMd5Hash(MD5.Create(), Application.identifier + "HASH_SALT_PLACEHOLDER"));
            // Appending Random.value as a query string gives every request a different URL, which
            // keeps a cached reply from being reused.
            WWW itemsData = new WWW(url + "?" + Random.value, www);

            // The timeout counts unscaled frame time while the request runs, so it also runs out while
            // the game is paused, and the loop stops after about five seconds even if the request has
            // not finished.
            float timeOut = 0f;
            while (!itemsData.isDone)
            {
                yield return null;
                timeOut += Time.unscaledDeltaTime;

                if (timeOut >= 5f) break;
            }

            // At most one of the two branches runs: a finished request without an error gives
            // parsed info, and a timeout or an error reports false with null.
            if (itemsData.isDone && itemsData.error == null)
            {
                Debug.Log(itemsData.text);
                var info = JsonUtility.FromJson<GameAdvertisementInfo>(itemsData.text);
                onDownloaded(true, info);
            }

            if (!itemsData.isDone || itemsData.error != null)
            {
                onDownloaded(false, null);
            }
        }

        /// <summary>
        /// Each hashed byte becomes two lowercase hex digits, so a 16-byte MD5 always yields a
        /// 32-character string.
        /// </summary>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            var sBuilder = new StringBuilder();
            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
    }
}
