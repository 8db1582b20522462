using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    /// <summary>
    /// Makes the business items from the business nodes shipped in Resources "Business/Nodes",
    /// one item per node, in the order the nodes load.
    /// </summary>
    public class BusinessFabrica
    {
        public const string NODES_PATH = "Business/Nodes";

        public List<BusinessItem> Items = new List<BusinessItem>();

        public BusinessFabrica()
        {
            foreach (BusinessNode node in Resources.LoadAll<BusinessNode>(NODES_PATH))
                Items.Add(node.GetBuilding());
        }
    }
}
