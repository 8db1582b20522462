/*
 * Contract for unlock conditions read from XML and checked later.
 */
using System.Xml;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class UnlockConditionBase
{
    public abstract bool IsFullfilled();

    public abstract bool ReadXml(XmlReader subtree);
}
