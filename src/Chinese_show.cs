/*
 * Shows or hides its GameObject by language: the chinese_show variant stays active only when
 * LanguageManager.getLanguageType() returns 1, the english_show variant only otherwise.
 */
using UnityEngine;

public class Chinese_show : MonoBehaviour {
    public enum showType
    {
        chinese_show,
        english_show
    }
    public showType chinaShow;
    // Use this for initialization
    void Start () {

        showorhide();
    }
    /// <summary>
    /// Checks again on every enable, so a language change applies the next time the object is
    /// enabled.
    /// </summary>
    private void OnEnable()
    {
        showorhide();
    }
    
    public void showorhide() {

        if (chinaShow == showType.chinese_show)
        {
            if (LanguageManager.getLanguageType() == 1)
            {
                this.gameObject.SetActive(true);
            }
            else {
                this.gameObject.SetActive(false);
            }
        }
        if (chinaShow == showType.english_show) {
            if (LanguageManager.getLanguageType() == 1)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                this.gameObject.SetActive(true);
            }
        }
    }
}
