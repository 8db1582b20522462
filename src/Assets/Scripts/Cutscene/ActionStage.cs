using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    /// <summary>
    /// A runtime stage of a cutscene or of a character's idle: its actions run in queue order, the
    /// next one starting when the previous one has finished or was marked DoNotWaitForFinish. The
    /// stage is finished once every action has completed. Conditions decide whether it may run.
    /// </summary>
    public class ActionStage
    {
        public enum StageType
        {
            Cutscene,
            Character
        }

        public string Name;

        public string xmlName;

        public int Weight;

        public int BaseWeight;

        public StageType Owner;

        public IActionOwner ActionOwner;

        public Quest ParentQuest;

        public BuildingActionData BActionData;

        public List<ActionBase> ActionQueue = new List<ActionBase>();

        public List<ActionConditionBase> Conditions = new List<ActionConditionBase>();

        public bool IsRunning;

        public bool IsFinished;

        // Index of the first action not yet started.
        private int _next;

        // Node type names of the xml "type" attribute, read from the XmlInclude list of ActionNode.
        private static Dictionary<string, Type> _nodeTypes;

        public void Start()
        {
            for (int i = 0; i < ActionQueue.Count; i++)
                ActionQueue[i].CurrentState = ActionNode.State.Waiting;
            _next = 0;
            IsFinished = false;
            IsRunning = true;
            StartNext();
        }

        public void Update()
        {
            if (!IsRunning)
                return;
            for (int i = 0; i < _next && i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].CurrentState != ActionNode.State.Completed)
                    ActionQueue[i].Update();
            }
            StartNext();
        }

        // Starts actions in order until one the stage must wait for is running.
        private void StartNext()
        {
            while (_next < ActionQueue.Count)
            {
                if (_next > 0 && ActionQueue[_next - 1].CurrentState == ActionNode.State.Running)
                    return;
                ActionQueue[_next++].Start();
                if (!IsRunning)
                    return;
            }
            if (ActionQueue.All(a => a.CurrentState == ActionNode.State.Completed))
            {
                IsRunning = false;
                IsFinished = true;
            }
        }

        /// <summary>
        /// Stops without finishing; Start runs the actions again from the first.
        /// </summary>
        public void Stop()
        {
            IsRunning = false;
        }

        /// <summary>
        /// Skips every action not completed yet, so each applies its effect, and ends the stage.
        /// </summary>
        public void ForceFinish()
        {
            _next = ActionQueue.Count;
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                if (ActionQueue[i].CurrentState != ActionNode.State.Completed)
                    ActionQueue[i].ForceFinish();
            }
            IsRunning = false;
            IsFinished = true;
        }

        /// <summary>
        /// True when every condition holds (or there is none); Weight becomes BaseWeight then, or 0.
        /// </summary>
        public bool UpdateConditions()
        {
            bool result = true;
            for (int i = 0; i < Conditions.Count; i++)
            {
                Conditions[i].Update();
                if (!Conditions[i].GetState())
                    result = false;
            }
            Weight = result ? BaseWeight : 0;
            return result;
        }

        /// <summary>
        /// A copy that has not run, with copies of the actions and the same conditions.
        /// </summary>
        public ActionStage DuplicateWithConditions()
        {
            ActionStage copy = (ActionStage)MemberwiseClone();
            copy.IsRunning = false;
            copy.IsFinished = false;
            copy._next = 0;
            copy.Conditions = new List<ActionConditionBase>(Conditions);
            copy.ActionQueue = new List<ActionBase>();
            for (int i = 0; i < ActionQueue.Count; i++)
            {
                ActionBase action = ActionQueue[i].Duplicate();
                action.ParentStage = copy;
                copy.ActionQueue.Add(action);
            }
            return copy;
        }

        /// <summary>
        /// Reads a &lt;stage&gt; subtree: each &lt;action type="..."&gt; or &lt;condition type="..."&gt;
        /// child names a node by its Type; the node builds the action or condition, which reads its
        /// own elements. An unknown type is logged and skipped.
        /// </summary>
        public bool ReadXML(XmlReader reader, Quest parent, string name)
        {
            ParentQuest = parent;
            xmlName = name;
            if (string.IsNullOrEmpty(Name))
                Name = name;
            try
            {
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element || (reader.Name != "action" && reader.Name != "condition"))
                        continue;
                    string type = reader.GetAttribute("type");
                    Node node = CreateNode(type);
                    XmlReader subtree = reader.ReadSubtree();
                    if (node is ConditionNode)
                    {
                        ActionConditionBase condition = ((ConditionNode)node).GetCondition();
                        if (condition != null && condition.ReadXml(subtree, this))
                            Conditions.Add(condition);
                    }
                    else if (node is ActionNode)
                    {
                        ActionBase action = ((ActionNode)node).GetAction(this);
                        if (action != null && action.ReadXml(subtree, parent, this))
                            ActionQueue.Add(action);
                    }
                    else
                    {
                        Debug.LogErrorFormat("Unknown action type {0} in stage {1}", type, name);
                    }
                    subtree.Close();
                    if (node != null)
                        UnityEngine.Object.Destroy(node);
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return false;
        }

        private static Node CreateNode(string type)
        {
            if (_nodeTypes == null)
            {
                _nodeTypes = new Dictionary<string, Type>();
                foreach (XmlIncludeAttribute include in typeof(ActionNode).GetCustomAttributes(typeof(XmlIncludeAttribute), true))
                {
                    ActionNode node = (ActionNode)ScriptableObject.CreateInstance(include.Type);
                    if (!_nodeTypes.ContainsKey(node.Type))
                        _nodeTypes.Add(node.Type, include.Type);
                    UnityEngine.Object.Destroy(node);
                }
            }
            Type nodeType;
            if (type == null || !_nodeTypes.TryGetValue(type, out nodeType))
                return null;
            return (Node)ScriptableObject.CreateInstance(nodeType);
        }
    }
}
