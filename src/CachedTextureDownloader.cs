using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


/// <summary>
/// Loads URLs through a file cache in persistentDataPath. Files are named by a 64-bit hash of the
/// URL and expire after 300 hours.
/// </summary>
public class CachedTextureDownloader : MonoSingleton<CachedTextureDownloader>
{
    void Start ()
    {
    }

    void Update ()
    {
    }

    static private Int64 GetInt64HashCode(string strText)
    {
        string hash1, hash2;

        // The high 32 bits hash the first half of the string and the low 32 bits hash the second
        // half. The low int is taken unsigned, so a negative low hash leaves the high bits alone.
        hash1 = strText.Substring(0, strText.Length / 2);
        hash2 = strText.Substring(strText.Length / 2);

        Int64 hashCode = (Int64)GetStableHashCode(hash1) << 32 | (uint)GetStableHashCode(hash2);
        return hashCode;
    }

    // string.GetHashCode changes from run to run on .NET, so a file cached by an earlier run would
    // never be found again; this hash gives the same name every run.
    static private int GetStableHashCode(string strText)
    {
        int hash = 0;
        foreach (char c in strText)
        {
            hash = unchecked(hash * 31 + c);
        }
        return hash;
    }

    static public WWW GetCachedWWW(string url)
    {
        string filePath = Application.persistentDataPath;

        // ".mp3" is kept on the file name so audio loaders can tell the type from it.
        if (url.EndsWith(".mp3"))
        {
            filePath = filePath + "/" + GetInt64HashCode(url) + ".mp3";
        }
        else
        {
            filePath = filePath + "/" + GetInt64HashCode(url);
        }

        WWW www;

        // 300시간 이상되면 다시 부르도록 함.
        bool web = false;

        bool isExist = File.Exists(filePath);

        if (isExist)
        {
            DateTime mydt = File.GetLastWriteTimeUtc(filePath);  // GMT기준
            DateTime utcdt = DateTime.UtcNow;       // GMT기준

            double timeSub = utcdt.Subtract(mydt).TotalHours;
            // Copies older than 300 hours, about 12.5 days, are treated as missing and downloaded
            // again.
            if (timeSub > 300)
            {
                isExist = false;
            }
        }

        if (isExist)
        {
            string outputPath = "file://" + filePath;
            UnityEngine.Debug.Log("TRYING FROM CACHE " + url + "  file " + outputPath);
            www = new WWW(outputPath);
        }

        else
        {
            web = true;
            www = new WWW(url);
        }

        MonoSingleton<CachedTextureDownloader>.Instance.StartCoroutine(DoLoad(www, filePath, web));

        return www;
    }

    static IEnumerator DoLoad(WWW www, string filePath, bool web)
    {
        yield return www;
        if (www.error == null)
        {
            if (web)
            {
                UnityEngine.Debug.Log("SAVING DOWNLOAD  " + www.url + " to " + filePath);
                // Only a successful network load is written. It overwrites any stale copy.
                File.WriteAllBytes(filePath, www.bytes);
                UnityEngine.Debug.Log("SAVING DONE  " + www.url + " to " + filePath);
            }
            else
            {

                UnityEngine.Debug.Log("SUCCESS CACHE LOAD OF " + www.url);
            }
        }
        else
        {
            // A cached file that fails to load is deleted, so the next call downloads it again.
            if (web != true)
            {
                File.Delete(filePath);
            }
            UnityEngine.Debug.Log("WWW ERROR " + www.error);
        }
    }
}
