/*
 * Serializable upload body: a SaveUserData state plus lang, previous and payments.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveUploadDTO {
    public SaveUserData state;

    public string lang;
    public long previous;
    public List<string> payments;
}
