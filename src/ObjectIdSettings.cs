using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The known ids of each kind of saved object. An id met for the first time is added to its list.
/// </summary>
[CreateAssetMenu(menuName = "Settings/ObjectIdSettings")]
public class ObjectIdSettings : SingleScriptableObject<ObjectIdSettings>
{
    [Serializable]
    public class IdList
    {
        public List<string> ids = new List<string>();

        public string Register(string name)
        {
            if (!string.IsNullOrEmpty(name) && !ids.Contains(name))
                ids.Add(name);
            return name;
        }

        public SerializableID Create(string name)
        {
            SerializableID result = new SerializableID();
            result.Initialize(this, name);
            return result;
        }

        /// <summary>
        /// A save written before ids held the plain name: when legacyName is set it becomes the id.
        /// A missing id is created empty.
        /// </summary>
        public void InitializeField(ref SerializableID field, string legacyName)
        {
            if (!string.IsNullOrEmpty(legacyName))
                field = Create(legacyName);
            else if (field == null)
                field = new SerializableID();
        }
    }

    public IdList Buildings = new IdList();
    public IdList BuildingSkins = new IdList();
    public IdList ShopItems = new IdList();
    public IdList Quests = new IdList();
}
