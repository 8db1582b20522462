/*
 * Loads mail definitions once, at construction, from the settings XML asset named "mails", and
 * serves them by id. Each mail element's name attribute is its key. Repeated names reuse the
 * existing Mail, which then reads the further subtree.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class MailSystem
{
    private Dictionary<string, Mail> _mails = new Dictionary<string, Mail>();

    public MailSystem()
    {
        this.Init();
    }

    private void Init()
    {
        this.ReadXml();
    }

    public Mail GetMailById(string id)
    {
        // An unknown id gives null instead of throwing.
        return !this._mails.ContainsKey(id) ? null : this._mails[id];
    }

    private bool ReadXml()
    {
        TextAsset xmlAsset = AssetBundlesLoader.Instance.GetSettingsXMLAsset(null, "mails");
        // When the asset cannot be loaded, the dictionary stays empty and every lookup returns
        // null.
        if (!xmlAsset)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("Problem loading XML");
            }
            return false;
        }
        MemoryStream stream = new MemoryStream((xmlAsset).bytes);

        XmlReader reader = XmlReader.Create(stream);

        reader.MoveToContent();
        while (reader.ReadToFollowing("mail"))
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string key = reader.GetAttribute("name");
                if (!this._mails.ContainsKey(key))
                {
                    this._mails.Add(key, new Mail(key));
                }
                this._mails[key].ReadXml(reader.ReadSubtree());
            }
        }
        return true;
    }
}
