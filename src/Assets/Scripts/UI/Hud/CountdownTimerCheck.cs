/*
 * Logs a design error when a main camera exists but has no CountdownTimer; when there is no main
 * camera, nothing is checked.
 */
namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
	using PoolPartyPanic.Assets.Scripts.Utils;

	using UnityEngine;

	public class CountdownTimerCheck : MonoBehaviour
	{
		private void Start()
		{
			if (Camera.main != null && Camera.main.GetComponent<CountdownTimer>() == null)
			{
				Log.Error(Log.Regards.Design, "Checked if the camera contains the necessary script but it seems to be missing! Please add [CountdownTimer] to the Camera");
			}
		}
	}
}
