/*
 * Battle group selection steps from 0: count, map, summary, then join.
 */
using UnityEngine;

public enum eBattleGroupSelect
{
    SELECT_BATTLEGROUP_COUNT = 0,
    SELECT_BATTLEGROUP_MAP,
    SELECT_BATTLEGROUP_SUMMARY,
    SELECT_BATTLEGROUP_JOIN
}
