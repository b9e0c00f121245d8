/*
 * Refreshes three level target slots every LateUpdate from the current scene's score config. Each
 * slot's icon shows one of four states: completed in the saved statistics loaded once in Start,
 * completed now, no longer completable, or still open. Each slot's text is the target's HUD
 * description with its placeholders filled in.
 */
namespace PoolPartyPanic.Assets.Scripts.UI.Hud
{
	using System;
	using System.Text.RegularExpressions;

	using PoolPartyPanic.Assets.Scripts.Manager;
	using PoolPartyPanic.Assets.Scripts.TargetsSystem;
	using PoolPartyPanic.Assets.Scripts.TargetsSystem.Targets;
	using PoolPartyPanic.Assets.Scripts.Utils;

	using UnityEngine;
	using UnityEngine.UI;

	public class HudTargetTracker : MonoBehaviour
	{
		public HudTarget First;

		public HudTarget Second;

		public HudTarget Third;

		public Sprite UnCompleted;

		public Sprite Completed;

		public Sprite CantComplete;

		public Sprite PreCompleted;

		[SerializeField]
		private string _completedText;

		private LevelProgressManager.LevelStatistic loadedStats;

		[Serializable]
		public class HudTarget
		{
			public Image Image;
			public Text Text;
			public Text Dropshadow;
		}

		private void Start()
		{
			this.loadedStats = LevelProgressManager.Instance.GetLevelStatistics(SceneManager.Instance.CurrentSceneInfo.LevelNumber);
		}

		private void LateUpdate()
		{
			// A slot is updated only when it and all three of its UI references are assigned, so
			// partially wired slots are left untouched.
			if (this.First != null && this.First.Image != null
				&& this.First.Text != null && this.First.Dropshadow != null)
			{
				this.UpdateTarget(this.First.Image,
						this.First.Text,
						this.First.Dropshadow,
						SceneManager.Instance.CurrentSceneInfo.ScoreConfig.Target1,
						this.loadedStats.FirstTarget);
			}

			if (this.Second != null && this.Second.Image != null
				&& this.Second.Text != null && this.Second.Dropshadow != null)
			{
				this.UpdateTarget(this.Second.Image,
						this.Second.Text,
						this.Second.Dropshadow,
						SceneManager.Instance.CurrentSceneInfo.ScoreConfig.Target2,
						this.loadedStats.SecondTarget);
			}

			if (this.Third != null && this.Third.Image != null
				&& this.Third.Text != null && this.Third.Dropshadow != null)
			{
				this.UpdateTarget(this.Third.Image,
						this.Third.Text,
						this.Third.Dropshadow,
						SceneManager.Instance.CurrentSceneInfo.ScoreConfig.Target3,
						this.loadedStats.ThirdTarget);
			}
		}

		private void UpdateTarget(Image image, Text text, Text shadow, Target target, bool wasCompleted)
		{
			if (target == null || target.TargetDetails == null)
			{
				return;
			}

			// Saved completion takes priority: PreCompleted if the stats say done, else Completed
			// if done in this run, else CantComplete or UnCompleted.
			image.sprite = wasCompleted || target.TargetDetails.Completed ?
				wasCompleted ? this.PreCompleted : this.Completed :
				target.TargetDetails.CantBeCompletedAnymore ? this.CantComplete : this.UnCompleted;

			text.text = this.ReplaceString(target.TargetDetails);
			shadow.text = this.ReplaceString(target.TargetDetails);
		}

		private string ReplaceString(BaseTarget details)
		{
			if (details.TargetHudDescription == null || details.TargetHudDescription.Equals(string.Empty))
			{
				return string.Empty;
			}

			// These match the literal {amount} and {current} placeholders in any letter case; a
			// brace not followed by a valid quantifier is read as a literal character.
			Regex amountRx = new Regex(@"(?i){amount}");
			Regex currentRx = new Regex(@"(?i){current}");

			// Values are rounded up; for example, Amount 4.2 and CurrentValue 2 turn "Save
			// {Amount} ({current})" into "Save 5 (2)".
			int amount = Mathf.CeilToInt(details.Amount);
			int current = Mathf.CeilToInt(details.CurrentValue);

			string replacement = amountRx.Replace(details.TargetHudDescription, amount.ToString());
			replacement = currentRx.Replace(replacement, current.ToString());

			return replacement;
		}
	}
}
