/*
 * Pairs a public active flag with an integer direction, both set together by the constructor.
 */
using I2.Loc;
using BriviTec;
using static BriviTec.BriviTecMultiplayer;
using UnityEngine;

public class FilterSortInfo
{
    public bool Active = false;
    public int Direction = 0;

    public FilterSortInfo(bool a, int d)
    {
        Active = a;
        Direction = d;
    }
}
