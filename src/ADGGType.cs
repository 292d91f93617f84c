/*
 * Deactivates its own GameObject about 0.01 seconds after every enable whenever
 * ADManager._instance reports ad strategy ggtype zero.
 */
using UnityEngine;

public class ADGGType : MonoBehaviour
{
    void Awake()
    {
       
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        Invoke("iv", 0.01f);
    }

    void iv()
    {
        if (ADManager._instance.ggtype == 0)
        {
            this.gameObject.SetActive(false);
        }
    }

}
