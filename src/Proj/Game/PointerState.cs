namespace Game.Proj.Game
{
    /// <summary>
    /// Pointer action codes passed as an int action, the same 1 = press, 2 = drag, 3 = release
    /// that BoardArea uses.
    /// </summary>
    public static class PointerState
    {
        public const int Down = 1;
        public const int Move = 2;
        public const int Up = 3;
    }
}
