/*
 * Keeps the current camera state; Enter just replaces it, with no enter or exit steps.
 */
namespace Code.Infrastructure.Camera
{
    public class CameraStateMachine
    {
        public CameraBaseState CurrentBaseState { get; private set; }

        public void Enter(CameraBaseState state) => CurrentBaseState = state;
    }
}
