/*
 * Container of cutscene action stages, which can be listed or looked up by name.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;

public interface IStagesContainer
{
	/// <summary>
	/// Fills a list that the caller passes by ref.
	/// </summary>
	void GetActionStages(ref List<ActionStage> stages);
	ActionStage GetStageByName(string stageName);
}
