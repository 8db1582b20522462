/*
 * Serializable holder for a WebGL session id and last save time; its Update does nothing.
 */
using System;
using System.Runtime.Serialization;
[Serializable]
[DataContract]
public class SessionsData
{
	public string WebGLLastSessionId
	{
		get;
		set;
	}
	public int WebGLLastSaveTime
	{
		get;
		set;
	}
	public void Update()
	{
	}
}
