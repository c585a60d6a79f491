/*
 * Singleton that holds references to the scenario action components, so other scripts reach them
 * through BaseSingleton<ScenarioActionManager>.Instance, as ScenarioActionSelect does for the
 * effect circle manager.
 */
using UnityEngine;

public class ScenarioActionManager : BaseSingleton<ScenarioActionManager>
{
	public ScenarioActionTapWait m_scenarioActionTapWait;

	public ScenarioActionSelect m_scenarioActionSelect;

	public ScenarioActionPopup m_scenarioActionPopup;

	public ScenarioActionMiniGame m_scenarioActionMiniGame;

	public ScenarioActionCrackScreen m_scenarioActionCrackScreen;

	public EffectCircleManager m_effectCircleManager;

	public ScenarioSoundEffectAudio	m_scenarioSoundEffectAudio;

	public ScenarioTextGrid	m_scenarioTextGrid;

	public ScenarioHeartView m_scenarioHeartView;
}
