/*
 * Conversation parameters: the object to talk to, the FlowChartPlayer conversation, whether to
 * face the user, and an animation index. The constructor and Reset clear all four. The target is
 * read and written through the AIParams target accessors.
 */
using UnityEngine;



namespace Game.AI
{
    public class DialogueParams : Onyx.AIParams
    {
        public DialogueParams()
        {
            Target = null;
            Conversation = null;
            FaceUser = false;
            DesiredAnimation = 0;
        }
        
        public override void Reset()
        {
            base.Reset();
            Target = null;
            Conversation = null;
            FaceUser = false;
            DesiredAnimation = 0;
        }

        public override GameObject GetTargetObject() { return Target; }
        public override void SetTargetObject( GameObject target ) { Target = target; }

        // Debugging
        public override string GetDebugText() { return "Target - " + (Target == null ? "None" : Target.name) + "\n" + base.GetDebugText(); }

        public GameObject Target = null;
        public FlowChartPlayer Conversation = null;
        public bool FaceUser;
        public int DesiredAnimation;
    }
}
