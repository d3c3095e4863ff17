/*
 * Delegate types for callbacks; those taking an EventSource receive, besides the value, whether a
 * message, the page's own control or another control of the same value made the change.
 */
namespace WindowsFormsDSP
{
    public delegate void AddProd(ProductBase prod);

    public delegate void FuncInt(int value);

    public delegate void FuncStr(string value);

    /// <summary>
    /// Hands back the CRC16 of a newly set password.
    /// </summary>
    public delegate void DelSetKey(ushort pwcrc);

    public delegate void DelegateFloat(EventSource es, float val);

    public delegate void CallBackArry(EventSource es, object val);

    public delegate void CallBackBool(bool en);

    public delegate void CallBackDoubleArry(EventSource es, double[] val);
}

namespace DPAM_SDK.PlayClass
{
    public delegate void ClickFunc(int ch);
}
