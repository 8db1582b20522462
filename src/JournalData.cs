using System;
/// <summary>
/// Has no fields, so a save holds nothing for it; Update is empty on purpose.
/// </summary>
[Serializable]
public class JournalData : BaseData
{
	public override void Update()
	{
	}
}
