namespace Core.Utilities
{
    // How the guide camera moves: standing, panning to a target (with the guide's effects) or
    // panning without them.
    public enum CameraState
    {
        Stop,
        Run,
        RunAndNoEffect,
        NORMAL = Stop
    }
}
