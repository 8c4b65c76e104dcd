/*
 * Holds decision-tree data loaded from JSON: LoadJson hides the base static loader with one typed
 * to this bundle, and DataObjects returns the private AIDecisionTrees list, which is null unless
 * something fills it.
 */
using System.Collections.Generic;

using OEIFormats.FlowCharts;

using Onyx;
using OEIFormats.FlowCharts.AI;

namespace Game.AI
{
    public class AIDecisionTreeBundle : DataBundle<AIDecisionTreeData>
    {
        private List<AIDecisionTreeData> AIDecisionTrees = null;

        public static new AIDecisionTreeBundle LoadJson(string filename)
        {
            return LoadJson<AIDecisionTreeBundle>(filename);
        }

        public override List<AIDecisionTreeData> DataObjects
        {
            get
            {
                return AIDecisionTrees;
            }
        }
    }
}
