// Stands in for Doozy UI (Doozy.Engine.Nody): GraphController, with the node-to-views table the example gives.
using System.Collections.Generic;
using Doozy.Engine.UI;
using UnityEngine;

namespace Doozy.Engine.Nody
{
    public class GraphController : MonoBehaviour
    {
        public string ControllerName = "";
        readonly Dictionary<string, List<(string category, string name)>> m_Nodes = new Dictionary<string, List<(string category, string name)>>();
        readonly HashSet<string> m_KeptOnExit = new HashSet<string>();

        public GraphController()
        {
            StandInRegistry<GraphController>.Add(this);
        }

        // Ready from the first frame on.
        public bool Initialized { get; private set; }

        // Stand-in only: the node the graph is at (null before the first move).
        public string CurrentNodeName { get; private set; }

        void Start()
        {
            Initialized = true;
        }

        // Stand-in only: going to node shows these views (category, name) and hides those of the
        // node left that node doesn't show.
        public void AddNode(string node, params (string category, string name)[] views)
        {
            m_Nodes[node] = new List<(string category, string name)>(views);
        }

        // Stand-in only: a node that shows its views on entering and hides none on leaving.
        public void AddNodeKeptOnExit(string node, params (string category, string name)[] views)
        {
            AddNode(node, views);
            m_KeptOnExit.Add(node);
        }

        public static GraphController Get(string controllerName)
        {
            return StandInRegistry<GraphController>.Live().Find(c => c.ControllerName == controllerName);
        }

        public void GoToNodeByName(string nodeName)
        {
            if (!m_Nodes.TryGetValue(nodeName, out List<(string category, string name)> views))
            {
                Debug.LogWarning("GraphController '" + ControllerName + "': no node named '" + nodeName + "'.");
                return;
            }
            string previous = CurrentNodeName;
            CurrentNodeName = nodeName;
            if (previous != null && !m_KeptOnExit.Contains(previous) && m_Nodes.TryGetValue(previous, out List<(string category, string name)> left))
            {
                foreach ((string category, string name) view in left)
                {
                    if (!views.Contains(view))
                        UIView.GetViews(view.category, view.name).ForEach(v => v.Hide());
                }
            }
            foreach ((string category, string name) view in views)
                UIView.GetViews(view.category, view.name).ForEach(v => v.Show());
        }

        // "GoTo X" moves every active graph that has a node X there.
        internal static void OnGameEvent(string eventName)
        {
            const string prefix = "GoTo ";
            if (eventName == null || !eventName.StartsWith(prefix))
                return;
            string node = eventName.Substring(prefix.Length);
            foreach (GraphController controller in StandInRegistry<GraphController>.Live())
            {
                if (controller.enabled && controller.gameObject.activeInHierarchy && controller.m_Nodes.ContainsKey(node))
                    controller.GoToNodeByName(node);
            }
        }
    }
}
