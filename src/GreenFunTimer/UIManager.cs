/*
 * Shared UI controller that Awake publishes as Instance: it sets every listed game button
 * interactable or not together, and shows ApiHandler's win amount as text and as a glow.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GreenFunTimer
{
    public class UIManager : MonoBehaviour
    {
        public TextMeshProUGUI m_TotalWinAmount;
        public InfoPanel infoPanel;
        public Button[] m_GameButtons;
        public GameObject m_WinValueGlow;

        public static UIManager Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public void SetButtonInteractable(bool interactable)
        {
            foreach (Button button in m_GameButtons)
            {
                button.interactable = interactable;
            }
        }

        public void SetWinValueGlow()
        {
            // The glow is on only for a positive amount; zero hides it.
            m_WinValueGlow.SetActive(ApiHandler.Instance.GetWinAmountValue() > 0);
        }

        public void SetTotalWinAmountValue()
        {
            m_TotalWinAmount.text = ApiHandler.Instance.GetWinAmountValue().ToString();
        }
    }
}
