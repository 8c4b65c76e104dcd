/*
 * Linear search of a decision tree's nodes for an action node whose AIActionComponent has the
 * given ability ID.
 */
using UnityEngine;
using System;

using Onyx;

using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.AI;

using Game.GameData;
using guid = System.Guid;

namespace Game
{
    public static class AIDecisionTreeUtils
    {
        public static bool DecisionTreeContainsAbility(AIDecisionTreeData decisionTree, guid abilityID)
        {
            for (int nodeIter = 0; nodeIter < decisionTree.Nodes.Count; ++nodeIter)
            {
                FlowChartNode node = decisionTree.Nodes[nodeIter];
                AIActionData actionNode = node as AIActionData;
                if (actionNode != null)
                {
                    AIActionComponent component = actionNode.Component as AIActionComponent;
                    // Returns on the first match. Nodes that are not AIActionData, or whose
                    // component is not an AIActionComponent, are skipped. An empty tree gives
                    // false.
                    if (component != null && component.AbilityID == abilityID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
