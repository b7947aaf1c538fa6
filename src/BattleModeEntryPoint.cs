/*
 * Sets up the battle on Start. It puts the camera into battle mode, builds the marker manager from
 * the marker config, creates the timeline with four actions and two player deciders, and starts
 * the battle loop without awaiting it. The loop gets destroyCancellationToken, so destroying this
 * object cancels it.
 */
using System.Collections.Generic;
using Code.Game.OfficeGame.BattleMode;
using Code.Infrastructure.Camera;
using Code.Infrastructure.Utils;
using Code.OfficeGame.BattleMode.Actions;
using Code.OfficeGame.BattleMode.Actions.Deciders;
using Code.OfficeGame.BattleMode.Actions.Player;
using Code.OfficeGame.BattleMode.Marker;
using Code.OfficeGame.BattleMode.Timeline;
using Code.OfficeGame.BattleMode.UI;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.OfficeGame.BattleMode
{
    /// <summary>
    /// Starts the battle over the scene's entities; it runs until this is destroyed.
    /// </summary>
    public class BattleModeEntryPoint : MonoBehaviour
    {
        public BattleTimelinePanel timelinePanel;
        public BattleActionDecisionPanel decisionPanel;
        public PlayerDecisionMarkerConfig markerConfig;
        public List<EntityProperties> entities;

        private void Start()
        {
            var cameraStateMachine = new CameraStateMachine();
            cameraStateMachine.Enter(new CameraBattleModeState());
            var markerManager = new MarkerManager(new SingleConfig<PlayerDecisionMarkerConfig>(markerConfig));

            // There is one decider each for Point and Frames, and none for DeciderType None.
            var battleTimeline = new BattleTimeline(
                timelinePanel,
                new BattleAction[] { new MovementBattleAction(), new AttackBattleAction(), new WaitBattleAction(), new StuggerAction() },
                new BattleActionDecider[] { new PlayerPointDecider(markerManager), new PlayerFramesDecider() },
                decisionPanel,
                cameraStateMachine);
            // Forget logs a fault from the loop rather than leaving it unobserved.
            battleTimeline.RunBattleLoopAsync(entities, destroyCancellationToken).Forget();
        }
    }
}
