/*
 * Holds one alliance API reply: which API it answers, whether the call succeeded, and its result
 * values, which callers read back by position through GetObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using I2.Loc;

public class AllianceServerRespond
{
    public AsyncAlliance.AllianceAPIs apiType;
    public Action responseQueue;
    public bool isSuccess;
    public object[] response;
    public AllianceServerRespond(AsyncAlliance.AllianceAPIs ptype, bool psuccess, object[] presponse, bool psilent = false)
    {
        this.apiType = ptype;
        this.isSuccess = psuccess;
        this.response = presponse;
    }
    public T GetObject<T>(int index)
    {
        // A null response or an index past the end gives default(T) instead of an exception; for
        // example, index 2 with two results returns null or zero.
        if(response != null && index < response.Length)
            return (T)response[index];
        return default(T);
    }
}
