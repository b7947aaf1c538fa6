using Code.Infrastructure.Camera;

namespace Code.Game.OfficeGame.BattleMode
{
    public class CameraBattleModeState : CameraBaseState
    {
        /// <summary> Set while the decision menu is open. </summary>
        public bool battleDeciding;
    }
}
