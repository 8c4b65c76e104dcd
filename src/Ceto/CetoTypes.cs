/*
 * Configuration enums and small contracts for the ocean code. They cover grid and mesh quality,
 * Fourier grid sizes, overlay blending and masking, reflection and refraction resolution, and
 * shader debug views. Interfaces supply the current time, camera projection updates and a spectrum
 * value for each wave vector.
 */
namespace Ceto
{
    public enum DEPTH_MODE : int
    {
        USE_OCEAN_DEPTH_PASS = 0,
        USE_DEPTH_BUFFER = 1,
    }

    /// <summary>
    /// Each name pairs a grid size with CPU or GPU; the sizes 256 and 512 exist only as GPU
    /// members.
    /// </summary>
    public enum FOURIER_SIZE : int
    {
        LOW_32_CPU = 0,
        LOW_32_GPU = 1,
        MEDIUM_64_CPU = 2,
        MEDIUM_64_GPU = 3,
        HIGH_128_CPU = 4,
        HIGH_128_GPU = 5,
        ULTRA_256_GPU = 6,
        EXTREME_512_GPU = 7,
    }

    public enum GRID_GROUPS : int
    {
        SINGLE = 0,
        LOW = 1,
        MEDIUM = 2,
        HIGH = 3,
        EXTREME = 4,
    }

    public enum INSCATTER_MODE : int
    {
        LINEAR = 0,
        EXP = 1,
        EXP2 = 2,
    }

    public interface IOceanTime
    {
        float Now { get; }
    }

    public interface IProjection
    {
        /// <summary>
        /// Updates projection state for the given camera into its CameraData; the flag selects
        /// whether the scene view is projected too.
        /// </summary>
        void UpdateProjection(UnityEngine.Camera cam, CameraData data, bool projectSceneView);

        bool IsDouble { get; }

        bool IsFlipped { get; }
    }

    public interface ISpectrum
    {
        /// <summary>
        /// Returns a spectrum value for the wave vector whose components are kx and ky.
        /// </summary>
        float Spectrum(float kx, float ky);
    }

    public enum MESH_RESOLUTION : int
    {
        LOW = 0,
        MEDIUM = 1,
        HIGH = 2,
        ULTRA = 3,
        EXTREME = 4,
    }

    public enum OVERLAY_BLEND_MODE : int
    {
        ADD = 0,
        MAX = 1,
    }

    public enum OVERLAY_MAP_SIZE : int
    {
        DOUBLE = 0,
        FULL_HALF = 1,
        FULL = 2,
        HALF = 3,
        QUARTER = 4,
    }

    public enum OVERLAY_MASK_MODE : int
    {
        WAVES = 0,
        OVERLAY = 1,
        WAVES_AND_OVERLAY = 2,
        WAVES_AND_OVERLAY_BLEND = 3,
    }

    public enum OVERLAY_PASS : int
    {
        /// <summary>
        /// Height and foam each have ADD and MAX passes, while normal and clip have only ADD.
        /// </summary>
        HEIGHT_ADD = 0,
        NORMAL_ADD = 1,
        FOAM_ADD = 2,
        CLIP_ADD = 3,
        HEIGHT_MAX = 4,
        FOAM_MAX = 5,
    }

    public enum OceanShaderDebugMode : int
    {
        Off = 0,
        ShowSSR = 1,
        Normal1 = 2,
        Normal2 = 3,
        Normal3 = 4,
        Shadow = 5,
        DepthDiff = 6,
        ZBuffer = 7,
        WetBuffer = 8,
        Foam = 9,
        ReflectionVector = 10,
        SkyColor = 11,
        Reflection = 12,
        BilateralWeight = 13,
        Normal = 14,
        /// <summary>
        /// MAX comes after the last real mode, so its value 15 equals the number of modes from Off
        /// to Normal.
        /// </summary>
        MAX = 15,
    }

    public enum QUERY_MODE : int
    {
        POSITION = 0,
        DISPLACEMENT = 1,
        CLIP_TEST = 2,
    }

    /// <summary>
    /// Pairs an overlay with a u, v coordinate on it.
    /// </summary>
    public struct QueryableOverlayResult
    {
        public WaveOverlay overlay;
        public float u;
        public float v;
    }

    public enum REFLECTION_RESOLUTION : int
    {
        FULL = 0,
        HALF = 1,
        QUARTER = 2,
    }

    public enum REFRACTION_RESOLUTION : int
    {
        FULL = 0,
        HALF = 1,
        QUARTER = 2,
    }

    public enum SPECTRUM_DISTRIBUTION : int
    {
        LINEAR = 0,
        GAUSSIAN = 1,
    }

    public enum SPECTRUM_TYPE : int
    {
        UNIFIED = 0,
        PHILLIPS = 1,
        UNIFIED_PHILLIPS = 2,
        CUSTOM = 3,
    }

    public enum UNDERWATER_MODE : int
    {
        ABOVE_ONLY = 0,
        ABOVE_AND_BELOW = 1,
    }
}
