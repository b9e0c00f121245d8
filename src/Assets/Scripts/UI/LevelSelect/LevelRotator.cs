/*
 * Spins the object about its Y axis by RotationSpeed degrees each frame. It also bobs the object
 * between StartPositionY minus and plus DriftingSpace, moving DriftingSpeed units per frame.
 */
using UnityEngine;

namespace PoolPartyPanic.Assets.Scripts.UI.LevelSelect
{
    public class LevelRotator : MonoBehaviour
    {
        [Range(0.0f, 1.0f)]
        public float RotationSpeed = 0.15f;

        [Range(0.0f, 1.0f)]
        public float DriftingSpeed = 0.15f;

        [Range(0.0f, 10.0f)]
        public float DriftingSpace = 9.5f;

        public float StartPositionY;

        private bool _goingDown;
        private bool _shouldGoUp;

        void Update()
        {
            if (_goingDown)
            {
                // While falling, it turns upward once more than DriftingSpace below the start,
                // e.g. below -9.5 for a start of 0.
                _shouldGoUp = transform.position.y - StartPositionY < -DriftingSpace;
                if (_shouldGoUp)
                {
                    _goingDown = false;
                }
            }
            else
            {
                // While rising, it turns downward once the offset reaches DriftingSpace.
                // _goingDown starts false, so the object first rises.
                _shouldGoUp = transform.position.y - StartPositionY < DriftingSpace;
                if (!_shouldGoUp)
                {
                    _goingDown = true;
                }
            }

            transform.Rotate(new Vector3(0,RotationSpeed,0));
            transform.position = new Vector3(transform.position.x, transform.position.y + (_goingDown ? -DriftingSpeed : DriftingSpeed), transform.position.z);
        }
    }
}
