/*
 * Fetches this game's advance draws from the API set in the Resources config, builds one toggle
 * row per draw under a parent transform, and lets the player pick rows by hand, by typing a count,
 * or with a select-all toggle. Awake must run first so the base URL is set before Start launches
 * the request coroutine. The drawItems list is the shared state that every selection handler
 * walks. Other components query the selection, and only rows whose toggle is interactable and on
 * count as selected.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
namespace DusKaDum

{    public class AdvanceDraw : MonoBehaviour
    {
        ApiConfig apiConfig;

        public string m_BaseUrl;
        /// <summary>
        /// Appended to m_BaseUrl to form the request URL, with the gameId query fixed in the path.
        /// </summary>
        string m_advanceDraw = "/api/app/advancedraws?gameId=duskadum";

        public AdvanceDrawItem advanceDrawPrefab;
        public Transform advanceDrawParent;

        /// <summary>
        /// Rows are added for each successful response and never removed, so the handlers below act
        /// on every row created.
        /// </summary>
        private List<AdvanceDrawItem> drawItems = new List<AdvanceDrawItem>();

        [Header("Advance Draw Controls")]
        public TMP_InputField selectCountInput;
        public Toggle selectAllToggle;
        public Button clearAllButton;

        void Awake()
        {
            // Load from Resources
            apiConfig = Resources.Load<ApiConfig>("ApiConfig");

            // When the asset is missing, m_BaseUrl keeps its Inspector value and Start still sends
            // the request with it.
            if (apiConfig == null)
            {
                Debug.LogError("ApiConfig not found in Resources");
                return;
            }

            m_BaseUrl = apiConfig.baseUrl;
            Debug.Log("Base URL set to: " + m_BaseUrl);
        }



        void Start()
        {
            StartCoroutine(GetAdvanceDraws());

            // Listen for count input changes
            if (selectCountInput != null)
            {
                selectCountInput.onValueChanged.AddListener(OnCountInputChanged);
            }

            // Listen for Select All toggle changes
            if (selectAllToggle != null)
            {
                selectAllToggle.onValueChanged.AddListener(OnSelectAllToggleChanged);
            }

            // Clear button
            clearAllButton.onClick.AddListener(ClearAllAdvanceDrawSelections);
        }

        void OnSelectAllToggleChanged(bool isOn)
        {
            foreach (AdvanceDrawItem item in drawItems)
            {
                // Rows whose draw status was not 0 stay non-interactable and are skipped, so
                // select-all never ticks them.
                if (item.m_AdvanceToggle.interactable)
                {
                    item.m_AdvanceToggle.isOn = isOn;
                }
            }

            if (isOn && selectCountInput != null)
            {
                // SetTextWithoutNotify keeps OnCountInputChanged from firing, which would
                // otherwise switch select-all straight back off.
                selectCountInput.SetTextWithoutNotify(""); // clear count value
            }
        }


        void OnCountInputChanged(string value)
        {
            // If select all toggle was ON and user typed something, clear the toggle
            if (selectAllToggle != null && selectAllToggle.isOn)
            {
                // Setting isOn fires OnSelectAllToggleChanged(false), which unticks every
                // interactable row before the count is applied.
                selectAllToggle.isOn = false;
            }

            if (string.IsNullOrEmpty(value))
            {
                ClearOnlyDrawToggles();
                return;
            }

            // Non-numeric text leaves the current toggles untouched.
            if (!int.TryParse(value, out int count))
                return;

            // Resetting first makes the result exactly the first count interactable rows. For
            // example, typing 3 with rows 1 and 2 locked ticks rows 3, 4 and 5.
            ClearOnlyDrawToggles();

            if (count <= 0)
                return;

            int selected = 0;

            foreach (AdvanceDrawItem item in drawItems)
            {
                if (item.m_AdvanceToggle.interactable)
                {
                    item.m_AdvanceToggle.isOn = true;
                    selected++;

                    if (selected >= count)
                        break;
                }
            }
        }


        void ClearOnlyDrawToggles()
        {
            foreach (AdvanceDrawItem item in drawItems)
            {
                // This also resets non-interactable rows. It leaves the input field and the
                // select-all toggle as they are.
                item.m_AdvanceToggle.isOn = false;
            }
        }

        IEnumerator GetAdvanceDraws()
        {
            using (UnityWebRequest request = UnityWebRequest.Get(m_BaseUrl + m_advanceDraw))
            {
                // On failure only an error is logged, and no rows are built.
                yield return request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError("API Error: " + request.error);
                }
                else
                {
                    string json = request.downloadHandler.text;
                    Debug.Log("RAW RESPONSE:\n" + json);

                    // JsonUtility matches JSON fields to the exact field names in
                    // AdvanceDrawResponse and Draw.
                    AdvanceDrawResponse response = JsonUtility.FromJson<AdvanceDrawResponse>(json);

                    CreateAdvanceDrawUI(response.draws);
                }
            }
        }

        void CreateAdvanceDrawUI(Draw[] draws)
        {
            foreach (var draw in draws)
            {
                AdvanceDrawItem item = Instantiate(advanceDrawPrefab, advanceDrawParent);

                // The joined open and close times become both the row label and the item's
                // drawTime.
                string timeRange = draw.timeopen + " " + draw.timeclose;
                item.m_AdvanceTime.text = timeRange;

                item.drawId = draw._id;
                item.drawTime = timeRange;

                item.m_AdvanceToggle.isOn = false;
                // Only status 0 rows can be picked. Any other status shows the row as locked.
                item.m_AdvanceToggle.interactable = (draw.timestatus == 0);

                drawItems.Add(item);
            }
        }

        public bool IsAnyAdvanceDrawSelected()
        {
            foreach (AdvanceDrawItem item in drawItems)
            {
                // Both conditions are checked, so a locked row whose toggle is on still does not
                // count.
                if (item.m_AdvanceToggle.interactable && item.m_AdvanceToggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ids come back in row creation order, which follows the order of the API's draws array.
        /// </summary>
        public List<string> GetSelectedAdvanceDrawIds()
        {
            List<string> selectedIds = new List<string>();

            foreach (AdvanceDrawItem item in drawItems)
            {
                if (item.m_AdvanceToggle.interactable && item.m_AdvanceToggle.isOn)
                {
                    selectedIds.Add(item.drawId);
                }
            }

            return selectedIds;
        }

        public void ClearAllAdvanceDrawSelections()
        {
            // 1. Clear only draw item toggles
            ClearOnlyDrawToggles();

            // 2. Clear input field
            if (selectCountInput != null)
            {
                // Assigning text fires OnCountInputChanged with an empty string, which clears the
                // row toggles again.
                selectCountInput.text = "";
            }

            // 3. Turn OFF select all toggle
            if (selectAllToggle != null)
            {
                // This fires OnSelectAllToggleChanged(false), which unticks the interactable rows
                // once more.
                selectAllToggle.isOn = false;
            }
        }




        [System.Serializable]
        public class AdvanceDrawResponse
        {
            public bool success;
            public string message;
            public Draw[] draws;
        }

        [System.Serializable]
        public class Draw
        {
            public string _id;
            public string timeopen;
            public string timeclose;
            /// <summary>
            /// Compared with 0 when rows are built; 0 marks a draw that can still be chosen.
            /// </summary>
            public int timestatus;

        }

    }
}
