/*
 * Stores three grid indices i, j and k, set only by the constructor and exposed through read-only
 * properties.
 */
using System;

[Serializable]
public class MapCoords
{
    private int _i;
    private int _j;
    private int _k;

    public MapCoords(int i_, int j_, int k_)
    {
        _i = i_;
        _j = j_;
        _k = k_;
    }

    public int i
    {
        get { return _i; }
    }

    public int j
    {
        get { return _j; }
    }

    public int k
    {
        get { return _k; }
    }
}
