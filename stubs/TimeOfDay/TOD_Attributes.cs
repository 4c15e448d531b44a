// Stand-in for Time of Day's inspector attributes TOD_Range and TOD_Min: markers that keep nothing.
using UnityEngine;

public class TOD_RangeAttribute : PropertyAttribute
{
    public TOD_RangeAttribute(float min, float max)
    {
    }
}

public class TOD_MinAttribute : PropertyAttribute
{
    public TOD_MinAttribute(float min)
    {
    }
}
