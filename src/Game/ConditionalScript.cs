/*
 * Serializable condition call that exposes its Function and Parameters through the
 * parameterized-call members and converts itself into a ConditionalCall carrying the same
 * operator, negation flag, name and parameters.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    [Serializable]
    public class ConditionalScript : OEIParameterizedCallData
    {
        public string Function;
        public bool Not;
        public List<string> Parameters = new List<string>();
        public OEIFormats.FlowCharts.LogicalOperator Op = OEIFormats.FlowCharts.LogicalOperator.And;

        #region IParameterizedCallData Implementation

        /// <summary>
        /// Returns the stored Parameters list itself, so edits made through it change this script.
        /// </summary>
        public List<string> ParameterData
        {
            get { return Parameters; }
        }

        public string FullName
        {
            get { return Function; }
        }

        #endregion // IParameterizedCallData Implementation

        public OEIFormats.FlowCharts.ConditionalCall ToConditionalCall()
        {
            OEIFormats.FlowCharts.ConditionalCall call = new
                OEIFormats.FlowCharts.ConditionalCall();
            // Op is And unless set otherwise.
            call.Operator = Op;
            call.Not = Not;
            call.Data.FullName = Function;
            call.Data.Parameters = Parameters;
            return call;
        }
    }
}
