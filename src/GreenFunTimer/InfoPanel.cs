/*
 * Exposes the info panel's cancel-ticket button to other scripts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GreenFunTimer
{
    public class InfoPanel : MonoBehaviour
    {
        public Button CancelTicketButton;
    }
}
