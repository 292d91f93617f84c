/*
 * Cancel hides this confirmation panel; OK reloads MainScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EscPanel : MonoBehaviour
{
    public void OnCancelButton()
    {
        gameObject.SetActive(false);
    }

    public void OnOkButton()
    {
        SceneManager.LoadScene("MainScene");
    }
}
