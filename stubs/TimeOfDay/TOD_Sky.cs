// Stand-in for Time of Day's TOD_Sky: the scene's sky settings (cloud and mesh quality, fog mode) as a plain store.
using UnityEngine;

public enum TOD_CloudQualityType { Low, Medium, High }

public enum TOD_MeshQualityType { Low, Medium, High }

public enum TOD_FogType { None, Atmosphere }

[System.Serializable]
public class TOD_FogParameters
{
    public TOD_FogType Mode = TOD_FogType.Atmosphere;
}

public class TOD_Sky : MonoBehaviour
{
    /// <summary>The sky that woke last.</summary>
    public static TOD_Sky Instance { get; private set; }

    public TOD_CloudQualityType CloudQuality = TOD_CloudQualityType.High;
    public TOD_MeshQualityType MeshQuality = TOD_MeshQualityType.High;
    public TOD_FogParameters Fog = new TOD_FogParameters();

    protected void Awake()
    {
        Instance = this;
    }

    protected void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
