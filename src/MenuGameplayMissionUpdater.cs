/*
 * Adds the remaining progress to each mission label in the current mission group. The text is
 * rebuilt on enable and every frame. The translated progress format is loaded once. Each frame the
 * old suffix after the colon is removed first, so suffixes never pile up.
 */
using UnityEngine;
using System.Globalization;

public class MenuGameplayMissionUpdater : MonoBehaviour {
	[SerializeField] private UILabel[] missionLabels;
	[SerializeField] private bool showOneRaceMissions;

	private string progressText;

	private void Start() {
		progressText = TranslationsManager.Instance.GetTranslationWithFullId("TEXTOS/MISSION_PROGRESS");
	}

	/// <summary>
	/// The first OnEnable runs before Start, so the format is loaded here if it is still missing.
	/// </summary>
	private void OnEnable() {
		if( progressText == null )
			Start();

		updateMissionTexts();
	}

	private void Update() {
		updateMissionTexts();
	}

	private void updateMissionTexts() {
		if( Missions.Instance == null || Missions.Instance.AllMissionsDone() )
			return;

		int firstMissionInGroup = Missions.Instance.GetFirstMissionInGroup();
		// missionLabels is indexed by the position within the group, so it needs at least
		// GetNumMissionsInGroup entries.
		for( int missionGroupIndex = 0; missionGroupIndex < Missions.Instance.GetNumMissionsInGroup(); ++missionGroupIndex ) {
			int missionToShowIndex = firstMissionInGroup + missionGroupIndex;
			int missionObjective = Missions.Instance.GetMissionObjective(missionToShowIndex);
			float missionProgress = Missions.Instance.GetMissionProgress(missionToShowIndex);

			// Removed before the skip checks, so a mission that stops qualifying also loses its
			// old suffix.
			removeProgressTextFrom(missionGroupIndex);
			
			if( Missions.Instance.IsOneRaceMission(missionToShowIndex) && !showOneRaceMissions )
				continue;

			if( Missions.Instance.IsOneActionMission(missionToShowIndex) || Missions.Instance.IsMissionDone(missionToShowIndex) || missionObjective <= 1 )
				continue;

			// With the invariant culture, "#,#" puts commas between thousands groups, and these
			// are then turned into dots. For example, an objective of 1500 with 250 progress gives
			// 1250, shown as "1.250".
			missionLabels[missionGroupIndex].text += ": " + string.Format(progressText,
			                               ( missionObjective - missionProgress ).ToString("#,#", System.Globalization.CultureInfo.InvariantCulture ).Replace(",", ".")
			                               );
		}
	}

	/// <summary>
	/// Drops everything from the first colon on. A base text that contains a colon would be cut at
	/// that point too.
	/// </summary>
	private void removeProgressTextFrom(int missionLabelIndex) {
		int indexOfColon = missionLabels[missionLabelIndex].text.IndexOf(":");
		if( indexOfColon >= 0 )
			missionLabels[missionLabelIndex].text = missionLabels[missionLabelIndex].text.Remove(indexOfColon);
	}
}
