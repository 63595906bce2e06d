/*
 * Clicking the assigned close button loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TestClose : MonoBehaviour
{
    public Button m_CloseButton;

    void Start()
    {
        // An unassigned button is skipped, so no listener is added.
        if (m_CloseButton != null)
        {
            m_CloseButton.onClick.AddListener(() =>
            {
                LoadScene("MainMenu");
            });
        }
    }

    void LoadScene(string sceneName)
    {
        // Null or empty names load nothing.
        if (!string.IsNullOrEmpty(sceneName))
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
