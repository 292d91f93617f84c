using UnityEngine;

/// <summary>
/// Bridge to the Android activity named in ADManager.calssl for payments; Java calls back through
/// the public methods by name. Nothing is granted without Android's call.
/// </summary>
public class PayManager : MonoBehaviour
{
    public static PayManager _instance;
    private System.Action paycb;
    private System.Action<int> ordercb;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Keeps the callback for orders paid earlier that Android reports through onOrderSuccess.
    /// </summary>
    public void register_ordercb(System.Action<int> ocb)
    {
        ordercb = ocb;
    }

    public void pay(int id, int price, string name, System.Action cb)
    {
        paycb = cb;
        AndroidJavaClass activity = new AndroidJavaClass(ADManager._instance.calssl);
        activity.CallStatic("pay", id, price, name);
    }

    /// <summary>
    /// Called from the Java side when the purchase asked for by pay succeeds.
    /// </summary>
    public void onPaySuccess()
    {
        if (paycb != null)
        {
            System.Action cb = paycb;
            paycb = null;
            cb.Invoke();
        }
    }

    /// <summary>
    /// Called from the Java side with the id of an earlier paid order.
    /// </summary>
    public void onOrderSuccess(string id)
    {
        if (ordercb != null)
        {
            ordercb.Invoke(int.Parse(id));
        }
    }
}
