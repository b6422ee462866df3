/*
 * Tracks whether the device can reach the internet. When connectivity comes back after a failed
 * check, it initializes Facebook, ads and in-app purchasing if they are not yet running. Awake and
 * resuming from pause use the reachability check; the other checks contact a randomly chosen site
 * instead. Every check writes the shared static lastResult, and only a change from false to true
 * calls SendConnectionAppear, so repeated successes do not rerun initialization.
 */
using UnityEngine;
using System.IO;
using System.Net;
using System;
using UnityEngine.UI;
using Facebook.Unity;
using Ads;

public class ConnectionTest : MonoBehaviour
{

    /// <summary>
    /// Runs one check as soon as the component loads. Its return value is ignored; only its effect
    /// on lastResult and the services matters.
    /// </summary>
    void Awake()
    {
        IsInternetConnectionByUnity();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // pauseStatus is false when the app resumes, so connectivity is rechecked each time the
        // app returns to the foreground.
        if (!pauseStatus)
        {
            IsInternetConnectionByUnity();
        }
    }

    /// <summary>
    /// Starts true, so a first successful check does not call SendConnectionAppear; only a failure
    /// followed by a success does.
    /// </summary>
    public static bool lastResult = true;

    /// <summary>
    /// Uses only the platform's reported reachability, with no network request, so it returns at
    /// once, though a reachable network does not prove the internet itself responds.
    /// </summary>
    public static bool IsInternetConnectionByUnity()
    {
        // Taken just before the check, so each log line reports the check's own duration in
        // seconds.
        float time = Time.realtimeSinceStartup;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Debug.Log("Internet Connection - TRUE! Time = " + (Time.realtimeSinceStartup - time));
            if (lastResult == false)
            {
                lastResult = true;
                SendConnectionAppear();
            }
            return (true);
        }
        else
        {
            Debug.Log("Internet Connection - FALSE! Time = " + (Time.realtimeSinceStartup - time));
            lastResult = false;
            return (false);
        }
    }

    /// <summary>
    /// Counts the internet as available when a stream to the chosen site opens; any exception, such
    /// as a failed lookup or refused connection, means offline.
    /// </summary>
    public static bool IsInternetConnection2()
    {
        float time = Time.realtimeSinceStartup;
        try
        {
            using (var client = new WebClient())
            using (client.OpenRead(GetRandomSource()))
            {
                Debug.Log("Internet Connection - TRUE! Time = " + (Time.realtimeSinceStartup - time));
                if (lastResult == false)
                {
                    lastResult = true;
                    SendConnectionAppear();
                }
                return true;
            }
        }
        catch
        {
            Debug.Log("Internet Connection - FALSE! Time = " + (Time.realtimeSinceStartup - time));
            lastResult = false;
            return false;
        }
    }

    public static bool IsInternetConnection()
    {
        float time = Time.realtimeSinceStartup;

        try
        {
            HttpWebRequest myRequest = (HttpWebRequest)WebRequest.Create(GetRandomSource());
            // Limits GetResponse to 2000 ms, since it blocks the calling thread until the site
            // answers.
            myRequest.Timeout = 2000;
            myRequest.Credentials = CredentialCache.DefaultNetworkCredentials;
            using HttpWebResponse myResponse = (HttpWebResponse)myRequest.GetResponse();

            // Error statuses make GetResponse throw, so they reach the catch below and also return
            // false.
            if (myResponse.StatusCode == HttpStatusCode.OK)
            {
                Debug.Log("Internet Connection - TRUE! Time = " + (Time.realtimeSinceStartup - time));
                if (lastResult == false)
                {
                    lastResult = true;
                    SendConnectionAppear();
                }
                return true;
            }
            Debug.Log("Internet Connection - FALSE! Time = " + (Time.realtimeSinceStartup - time));
            lastResult = false;
            return false;
        }
        catch
        {

            Debug.Log("Internet Connection - FALSE! Time = " + (Time.realtimeSinceStartup - time));
            lastResult = false;
            return false;
        }
    }

    public static bool IsInternetConnection3()
    {
        float time = Time.realtimeSinceStartup;
        String HtmlText = "";
        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(GetRandomSource());

        try
        {
            using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
            {
                // Accepts statuses 200 through 298; a response outside that range, or with an
                // empty body, leaves HtmlText empty and counts as offline.
                if (((int)response.StatusCode < 299) && ((int)response.StatusCode >= 200))
                {

                    using (StreamReader stream = new StreamReader(response.GetResponseStream()))
                    {
                        // Makes a single read of at most 80 characters; any non-empty first chunk
                        // is enough to count as connected.
                        char[] buffer = new char[80];
                        int read = stream.Read(buffer, 0, buffer.Length);
                        for (int i = 0; i < read; i++)
                        {
                            HtmlText += buffer[i];
                        }
                    }
                }
            }
            if (HtmlText == "")
            {
                Debug.Log("Internet Connection - FALSE! Time = " + (Time.realtimeSinceStartup - time));
                lastResult = false;
                return false;
            }
            else
            {
                Debug.Log("Internet Connection - TRUE! Time = " + (Time.realtimeSinceStartup - time));
                if (lastResult == false)
                {
                    lastResult = true;
                    SendConnectionAppear();
                }
                return true;
            }
        }
        catch
        {
            Debug.Log("Internet Connection - FALSE! Time = " + (Time.realtimeSinceStartup - time));
            lastResult = false;
            return false;
        }
    }

    public static void SendConnectionAppear()
    {
        Debug.Log("Internet Connection - Send Connection Appear!");
        // Each service is initialized only if it is not already, so repeated calls skip services
        // that are running; the log after each call shows whether initialization finished at once.
        if (!FB.IsInitialized)
        {
            FacebookInGame.Instance.Init();
            Debug.Log("Internet Connection - Facebook init: " + FB.IsInitialized);
        }
        if (!AdManager.isInit)
        {
            AdManager.Instance.InitAllAds();
            Debug.Log("Internet Connection - AdManager init: " + AdManager.isInit);
        }
        if (!UnityIAPManager.Instance.IsInitialized())
        {
            UnityIAPManager.Instance.InitializePurchasing();
            Debug.Log("Internet Connection - UnityIAPManager init: " + UnityIAPManager.Instance.IsInitialized());
        }
    }

    public static string GetRandomSource()
    {
        string[] sources = { "https://www.google.com", "https://www.facebook.com", "https://www.apple.com" };
        // With int arguments the upper bound is excluded, so the index is 0, 1 or 2, spreading
        // checks across the three sites.
        return sources[UnityEngine.Random.Range(0, sources.Length)];
    }

}
