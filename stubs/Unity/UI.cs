// Stand-in for Unity's events, UnityEngine.UI and TextMesh Pro: state and events only, nothing drawn.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> listeners;
        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool m_IsOn;

        // Fires onValueChanged only on a change.
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 spacing;
        /// <summary>
        /// cellSize starts at zero in this stub, unlike Unity's GridLayoutGroup, which starts at
        /// 100 by 100.
        /// </summary>
        public Vector2 cellSize;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }

    public class TMP_InputField : UnityEngine.UI.Selectable
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        string m_Text = "";

        // Fires onValueChanged only on a change.
        public string text
        {
            get => m_Text;
            set { if (m_Text == value) return; m_Text = value; onValueChanged.Invoke(value); }
        }

        public void SetTextWithoutNotify(string input) => m_Text = input;
    }
}

// Imported by the scripts and not otherwise used: only the namespaces must exist.
namespace DG.Tweening { public static class DOTween { } }
namespace UnityEngine.SocialPlatforms { public interface ILocalUser { } }
namespace UnityEngine.Rendering { public static class GraphicsSettings { } }
