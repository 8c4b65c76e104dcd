/// <summary>
/// Delegates and serializable presets for procedural noise. NoiseMethod samples a 3D point at a
/// frequency, with optional tiling. NoisePreset holds a method type and fractal settings (octaves,
/// lacunarity, persistence), and NoiseTexturePreset assigns one preset to each of the R, G, B and A
/// channels, alongside size, dimension count and a curl switch. The Worley delegates combine an
/// array of distances and measure the distance between two points.
/// </summary>
public delegate NoiseSample NoiseMethod(UnityEngine.Vector3 point, float frequency, bool tile);

public enum NoiseMethodType : int
{
    Value = 0,
    Perlin = 1,
    SimplexValue = 2,
    Simplex = 3,
    Worley = 4,
}

[System.Serializable]
public struct NoisePreset
{
    public NoiseMethodType type;
    public float frequency;
    public int octaves;
    public float lacunarity;
    public float persistence;
}

[System.Serializable]
public struct NoiseTexturePreset
{
    public string name;
    public int size;
    public int dimensions;
    public bool curl;
    public NoisePreset noiseR;
    public NoisePreset noiseG;
    public NoisePreset noiseB;
    public NoisePreset noiseA;
}

public delegate float WorleyDistanceCombinerFunc(float[] distances);

public delegate float WorleyDistanceFunc(UnityEngine.Vector3 p1, UnityEngine.Vector3 p2);
