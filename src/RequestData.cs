/*
 * Serializable list of request records, each holding an id, name, picture URL, request type, index
 * and pack under numeric member names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
[Serializable]
[DataContract]
public class RequestData
{
	[Serializable]
	[DataContract]
	public struct SRequest
	{
		[DataMember(Name = "1")]
		public string id;
		[DataMember(Name = "2")]
		public string name;
		[DataMember(Name = "3")]
		public string pictureURL;
		[DataMember(Name = "4")]
		public RequestInfo.RequestType requestType;
		[DataMember(Name = "5")]
		public int index;
		[DataMember(Name = "6")]
		public string pack;
	}
	[DataMember(Name = "1")]
	public List<SRequest> requests = new List<SRequest>();
}
