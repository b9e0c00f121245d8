/*
 * Places the main camera to follow the player. It is a plain class, so its owner must call Update
 * every frame. Until a camera tagged MainCamera is found, it searches at most once every two
 * seconds and does nothing else. Once found, the camera is placed each frame from the player's
 * position and the PlayerConfig values.
 */
using PoolPartyPanic.Assets.Scripts.Player.Config;
using PoolPartyPanic.Assets.Scripts.Utils;
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.Player
{
    public class PlayerCamera
    {
        private readonly float timeBetweenSearches = 2f;
        private Camera _camera;
        private float _lastTimeSearchedForCamera;
        private readonly Player _player;
        private readonly PlayerConfig _playerConfig;

        private Vector3 _newCameraPosition;
        
        public PlayerCamera(Player player, PlayerConfig playerConfig)
        {
            _player = player;
            _playerConfig = playerConfig;
            // Starting at minus the interval makes the first search due as soon as Time.time is
            // above zero, rather than two seconds in.
            _lastTimeSearchedForCamera = -timeBetweenSearches;
        }

        public void Update()
        {
            if(_camera == null)
            {
                if(_lastTimeSearchedForCamera + timeBetweenSearches < Time.time)
                {
                    if(Camera.main == null)
                    {
                        _lastTimeSearchedForCamera = Time.time; // Update time so we don't call Camera.main more than once.
                        Utils.Log.Error(Log.Regards.Design, "Can't find a camera with the tag 'MainCamera' in the scene. The script will check again in 2 seconds.");
                        return;
                    }

                    _camera = Camera.main;                    
                }

                // On the frame the camera is found, positioning is skipped and begins on the next
                // Update.
                return;
            }

            _camera.fieldOfView = _playerConfig.FieldOfView;
            // Each frame the pose is rebuilt from scratch: start at the player, clear rotation,
            // turn by CameraYRotation around Y, then move in local space by (0, offset.x,
            // offset.y), and finally aim at the player. For example, a 45° turn with offset (10,
            // -8) lifts the camera 10 and backs it 8 along the turned forward axis.
            _camera.transform.position = _player.transform.position;
            _camera.transform.localEulerAngles = Vector3.zero;
            _camera.transform.Rotate(new Vector3(0, _playerConfig.CameraYRotation, 0));
            _camera.transform.Translate(new Vector3(0, _playerConfig.CameraYzOffset.x, _playerConfig.CameraYzOffset.y));
            _camera.transform.LookAt(_player.transform);
        }
    }
}
