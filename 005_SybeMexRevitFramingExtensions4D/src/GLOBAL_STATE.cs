namespace SybeMex.Revit.FramingExtensions4D
{
    /// <summary>
    /// What the running framing command works on; the command sets it before its windows open.
    /// </summary>
    public static class GLOBAL_STATE
    {
        public static FrameHostType FRAME_HOST_TYPE { get; set; } = FrameHostType.WallFrame;

        /// <summary>
        /// Whether the running tool frames in steel rather than in wood.
        /// </summary>
        public static bool STEEL_TOOL { get; set; }

        /// <summary>
        /// Whether the running tool frames concrete elements.
        /// </summary>
        public static bool CONCRETE_TOOL { get; set; }

        public static bool IsSteelTool()
        {
            return STEEL_TOOL;
        }

        public static bool IsConcreteTool()
        {
            return CONCRETE_TOOL;
        }

        public static bool IsRoof()
        {
            return FRAME_HOST_TYPE == FrameHostType.RoofFrame;
        }

        /// <summary>
        /// The host's name as captions begin with it: "Wall", "Floor" or "Roof".
        /// </summary>
        public static string GetFrameHostString()
        {
            return FRAME_HOST_TYPE.ToString().Replace("Frame", "");
        }
    }

    /// <summary>
    /// The kind of host element that a framing tool frames.
    /// </summary>
    public enum FrameHostType
    {
        WallFrame,
        FloorFrame,
        RoofFrame
    }

    /// <summary>
    /// The host kinds under the names the tab images compare with.
    /// </summary>
    public static class FRAME_TOOL_TYPE
    {
        public const FrameHostType WALL = FrameHostType.WallFrame;
    }
}
