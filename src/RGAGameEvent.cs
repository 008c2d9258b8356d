/*
 * Holds an analytics event name, eleven string parameters and currency fields, and sends them
 * through ZalreLiaManager.SendAnalyticsEvent. Both SendEvent overloads join the parameters into
 * one eleven-slot, semicolon-separated sub-event string, either from the fields or from an object
 * array.
 */
using ZalreLia;
using System.Linq;
using System.Text;
using UnityEngine;

public class RGAGameEvent
{
    public string EventName = string.Empty;
    public string Param_0 = string.Empty;
    public string Param_1 = string.Empty;
    public string Param_2 = string.Empty;
    public string Param_3 = string.Empty;
    public string Param_4 = string.Empty;
    public string Param_5 = string.Empty;
    public string Param_6 = string.Empty;
    public string Param_7 = string.Empty;
    public string Param_8 = string.Empty;
    public string Param_9 = string.Empty;
    public string Param_10 = string.Empty;
    public string currencyID = string.Empty;
    public string currencyAmount = string.Empty;
    public string accountBalance = string.Empty;
    public RGAGameEvent()
    {
    }
    public void SendEvent()
    {
        string subEvent = GetSubEvent();
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent(EventName, subEvent, currencyID, currencyAmount, accountBalance);
    }
    /// <summary>
    /// Always produces 11 slots with 10 separators. Missing entries become empty and entries past
    /// the eleventh are ignored. For example, {"a", 5} gives "a;5" followed by nine semicolons. A
    /// null array or a null element throws.
    /// </summary>
    public void SendEvent(object[] pparams)
    {
        string subEvent = string.Empty;
        for (int i = 0; i < 11; i++)
        {
            subEvent += (i < pparams.Length) ? pparams[i].ToString() : string.Empty;
            if (i < 10) subEvent += ";";
        }
        ZalreLia.ZalreLiaManager.SendAnalyticsEvent(EventName, subEvent, currencyID, currencyAmount, accountBalance);
    }
    /// <summary>
    /// Uses the same positional layout as the array overload. Empty or null fields append nothing
    /// but keep their slot, so positions never shift.
    /// </summary>
    private string GetSubEvent()
    {
        var stringBuilder = new StringBuilder();        
        stringBuilder.Append(Param_0);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_1);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_2);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_3);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_4);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_5);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_6);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_7);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_8);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_9);
        stringBuilder.Append(";");
        stringBuilder.Append(Param_10);
        return stringBuilder.ToString();
    }
}
