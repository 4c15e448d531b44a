// Stand-in for Time of Day's inspector attributes TOD_Range and TOD_Min: they record their limits.
using UnityEngine;

public class TOD_RangeAttribute : PropertyAttribute
{
    public readonly float min;
    public readonly float max;

    public TOD_RangeAttribute(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}

public class TOD_MinAttribute : PropertyAttribute
{
    public readonly float min;

    public TOD_MinAttribute(float min)
    {
        this.min = min;
    }
}
