/*
 * Swaps the button's child text between two colours. Hovering or selecting highlights it, and
 * moving the pointer away restores the normal colour only while the button is not selected, so a
 * keyboard or controller selection keeps its highlight.
 */
namespace PoolPartyPanic.Assets.Scripts.UI
{
	using PoolPartyPanic.Assets.Scripts.Utils;

	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
	public class ButtonHighlightedTextColorChanger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public Color Normal = Calculator.ConvertRgbaToColor(249f, 156f, 30f, 255f);
		public Color Highlight = Calculator.ConvertRgbaToColor(38f, 134f, 32f, 255f);

		private Text _text;
		private bool _selected;

		private void Start()
		{
			this._text = this.transform.GetComponentInChildren<Text>();
			if (this._text == null)
			{
				Log.Info(Log.Regards.Design, "Button contains no text");
			}
		}

		private void Select()
		{
			this._text.color = this.Highlight;
		}

		private void Deselect()
		{
			this._text.color = this.Normal;
		}

		#region Event Implementations

		public void OnPointerEnter(PointerEventData eventData)
		{
			this.Select();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// A selected button keeps its highlight after the pointer leaves; only OnDeselect
			// clears it.
			if (!this._selected)
			{
				this.Deselect();
			}
		}

		public void OnSelect(BaseEventData eventData)
		{
			this._selected = true;
			this.Select();
		}

		public void OnDeselect(BaseEventData eventData)
		{
			this._selected = false;
			this.Deselect();
		}

		#endregion
	}
}
