/*
 * Serializable list of mail entries stored as strings under data member 1.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
[DataContract]
public class MailData
{
	[DataMember(Name = "1")]
	public List<string> mails = new List<string>();
}
