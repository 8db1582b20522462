/*
 * Scene-wide store of transporter-line palettes and line prefabs. Awake publishes the instance
 * through the static Init. CreatorTransporterLine reads LineColors and LightLineColors through
 * Init, at index LineId - 1.
 */
using UnityEngine;
using Match3Engine;
using TMPro;

public class TransporterLinesCore : MonoBehaviour
{
	public int[] LineIds;
	public int[] LineIdSteps;
	public Color[] LineColors;
	public Color[] LightLineColors;
	public GameObject horLine;
	public GameObject vertLine;
	public GameObject horStartLRLine;
	public GameObject horStartRLLine;
	public GameObject horFinalLRLine;
	public GameObject horFinalRLLine;
	public GameObject vertStartTBLine;
	public GameObject vertStartBTLine;
	public GameObject vertFinalTBLine;
	public GameObject vertFinalBTLine;
	/// <summary>
	/// Holds the most recently awakened instance; it is null until one has run Awake.
	/// </summary>
	public static TransporterLinesCore Init { get; set; }

	private void Awake()
	{
		Init = this;
	}
}
