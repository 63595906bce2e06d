/*
 * Fetches game state from a server over HTTP and keeps the latest answers in public fields. Awake
 * publishes the instance as Instance and copies the base URL from the ApiConfig resource. Each
 * fetch method starts a coroutine that sends a GET to the base URL plus a fixed path, parses the
 * JSON body into a response class and stores one of its fields. A failed request logs the error
 * and leaves the stored value unchanged.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace GreenFunTimer
{
    public class ApiHandler : MonoBehaviour
    {
        ApiConfig apiConfig;

        public string m_BaseUrl;
        string m_Timer = "/api/app/timer?gameId=greenfuntimer";
        string m_NextDrawTime = "/api/app/nextdrawtime?gameId=greenfuntimer";
        string m_LastDrawResults = "/api/app/lastdrawresults?gameId=greenfuntimer";

        public bool isPrinterEnabled;
        // Set by the draw result.
        public int m_WinAmount;

        public int timer;
        public string nextDrawTime;
        public string[] lastDrawResults;

        public static ApiHandler Instance { get; private set; }

        void Awake()
        {
            Instance = this;
            apiConfig = Resources.Load<ApiConfig>("ApiConfig");

            // Without the resource, m_BaseUrl keeps its current value, which is null unless it was
            // assigned, so later URLs are only the path.
            if (apiConfig == null)
            {
                Debug.LogError("ApiConfig not found in Resources");
                return;
            }

            m_BaseUrl = apiConfig.baseUrl;
        }

        public int GetWinAmountValue()
        {
            return m_WinAmount;
        }

        public void GetTimer()
        {
            StartCoroutine(Get<TimerResponse>(m_Timer, response => timer = response.timer));
        }

        public void FetchNextDrawTime()
        {
            StartCoroutine(Get<NextDrawTimeResponse>(m_NextDrawTime, response => nextDrawTime = response.nextdrawtime));
        }

        public void FetchLastDrawResults()
        {
            StartCoroutine(Get<LastDrawResultsResponse>(m_LastDrawResults, response => lastDrawResults = response.results));
        }

        /// <summary>
        /// The callback runs for any reply whose HTTP exchange succeeded; the body's own success
        /// and message fields are parsed along with the rest. The request is disposed after the
        /// callback returns.
        /// </summary>
        IEnumerator Get<T>(string path, Action<T> onResponse)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(m_BaseUrl + path))
            {
                yield return request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError("API Error: " + request.error);
                }
                else
                {
                    onResponse(JsonUtility.FromJson<T>(request.downloadHandler.text));
                }
            }
        }

        /// <summary>
        /// Field names must match the JSON keys exactly, for example the lower-case nextdrawtime,
        /// because keys are mapped to fields by name.
        /// </summary>
        [Serializable]
        public class TimerResponse
        {
            public bool success;
            public string message;
            public int timer;
        }

        [Serializable]
        public class NextDrawTimeResponse
        {
            public bool success;
            public string message;
            public string nextdrawtime;
        }

        [Serializable]
        public class LastDrawResultsResponse
        {
            public bool success;
            public string message;
            public string[] results;
        }
    }
}
