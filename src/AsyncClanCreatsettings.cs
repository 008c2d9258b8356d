/*
 * Groups three AsyncSetting values, for clan name, tag and description, so they serialize
 * together.
 */
using System;
using UnityEngine;

[Serializable]
public class AsyncClanCreatsettings
{
    public AsyncSetting clanNamesetting;
    public AsyncSetting clanTagsetting;
    public AsyncSetting clanDescsetting;
}
