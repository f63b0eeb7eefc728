/*
 * Extension methods that read and move the centre of an NGUI panel or widget through its anchors'
 * absolute offsets, with the same logic for both types. GetAnchorPosition returns the midpoint of
 * the left/right and bottom/top offsets. SetAnchorPosition shifts those offsets so that midpoint
 * becomes the given position, while the distance between opposite offsets stays the same.
 */
using UnityEngine;

#region Anchor static helpers

namespace UIRectExtensions
{
	public static class AnchorExtensions
	{
		public static Vector2 GetAnchorPosition(this UIPanel rect)
		{
			return new Vector2((rect.rightAnchor.absolute + rect.leftAnchor.absolute)/2f, (rect.topAnchor.absolute + rect.bottomAnchor.absolute)/2f);
		}

		public static void SetAnchorPosition(this UIPanel panel, Vector2 position)
		{
			// The deltas hold width minus the span between the right and left offsets, so the new
			// right offset keeps the old span from the new left one.
			var deltaWidth = (panel.width + panel.leftAnchor.absolute) - panel.rightAnchor.absolute;
			var deltaHeight = (panel.height + panel.bottomAnchor.absolute) - panel.topAnchor.absolute;

			// Example: left -50, right 50, width 100 gives delta 0. Moving to x = 20 sets left to
			// 20 + 0 - 50 = -30 and right to -30 + 100 = 70, whose midpoint is 20.
			panel.leftAnchor.absolute = Mathf.RoundToInt((position.x + (deltaWidth / 2) - (panel.width / 2)));
			panel.rightAnchor.absolute = Mathf.RoundToInt(-(deltaWidth - (panel.leftAnchor.absolute + panel.width)));
			
			panel.bottomAnchor.absolute = Mathf.RoundToInt(position.y + (deltaHeight / 2 ) - (panel.height / 2));
			panel.topAnchor.absolute = Mathf.RoundToInt(-(deltaHeight - (panel.bottomAnchor.absolute + panel.height)));
		}

		public static Vector2 GetAnchorPosition(this UIWidget rect)
		{
			return new Vector2((rect.rightAnchor.absolute + rect.leftAnchor.absolute)/2f, (rect.topAnchor.absolute + rect.bottomAnchor.absolute)/2f);
		}
		
		public static void SetAnchorPosition(this UIWidget panel, Vector2 position)
		{
			// Same computation as the panel overload, with the deltas held as floats.
			float deltaWidth = (panel.width + panel.leftAnchor.absolute) - panel.rightAnchor.absolute;
			float deltaHeight = (panel.height + panel.bottomAnchor.absolute) - panel.topAnchor.absolute;
			
			panel.leftAnchor.absolute = Mathf.RoundToInt((position.x + (deltaWidth / 2) - (panel.width / 2)));
			panel.rightAnchor.absolute = Mathf.RoundToInt(-(deltaWidth - (panel.leftAnchor.absolute + panel.width)));
			
			panel.bottomAnchor.absolute = Mathf.RoundToInt(position.y + (deltaHeight / 2 ) - (panel.height / 2));
			panel.topAnchor.absolute = Mathf.RoundToInt(-(deltaHeight - (panel.bottomAnchor.absolute + panel.height)));
			
		}
	}
}

#endregion
