/*
 * Base type for camera states; it carries no data or behaviour.
 */
namespace Code.Infrastructure.Camera
{
    public abstract class CameraBaseState
    {
    }
}
