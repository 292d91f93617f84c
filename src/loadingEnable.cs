using UnityEngine;

public class loadingEnable : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Hides this loading object two seconds after it first starts.
        Invoke("dispear", 2f);
    }

    void dispear()
    {
        this.gameObject.SetActive(false);
    }
}
