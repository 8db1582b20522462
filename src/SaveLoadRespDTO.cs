/*
 * Serializable load reply: a SaveUserData state with an id, a name and two long stamps.
 */
using System;

[Serializable]
public class SaveLoadRespDTO {
    public string id;
    public SaveUserData state;
    public long date;
    public long ts;
    public string name;
}
