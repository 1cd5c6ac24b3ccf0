using System;

namespace Melradex.DataModel.Rules
{
    /// <summary>
    /// Class to represent the Rule table
    /// </summary>
    public class RuleData
    {
        /// <summary>
        /// Every field is zero, false or null until set, so a new RuleData describes a disabled,
        /// non-standalone rule at level 0.
        /// </summary>
        private long m_nRuleID;
        //Primary key, Unique ID for rule
        public long RuleID
        {
            get
            {
                return m_nRuleID;
            }
            set
            {
                m_nRuleID = value;
            }
        }

        private long m_nParentID;
        //The Foreign Key to a parent rule. This should not be changed.
        public long ParentID
        {
            get
            {
                return m_nParentID;
            }
            set
            {
                m_nParentID = value;
            }
        }

        private String m_sRuleName;
        //The name that identified the rule in the GUI
        public string RuleName
        {
            get
            {
                return m_sRuleName;
            }
            set
            {
                m_sRuleName = value;
            }
        }

        private string m_sRuleDesc;
        //A description that explains the rules effects if violated
        public string RuleDesc
        {
            get
            {
                return m_sRuleDesc;
            }
            set
            {
                m_sRuleDesc = value;
            }
        }

        private long m_nPrioryty;
        //Indicates what rule should be trigered first in chained rules.
        public long RulePriority
        {
            get
            {
                return m_nPrioryty;
            }
            set
            {
                m_nPrioryty = value;
            }
        }

        /// <summary>
        /// A freshly created rule stays disabled until this is set to true.
        /// </summary>
        private bool m_bEnabled;
        //Indicates the rule is enabled(true) or disables(False)
        public bool RuleEnabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }

        private long m_nRuleType;
        public long RuleType
        {
            get
            {
                return m_nRuleType;
            }
            set
            {
                m_nRuleType = value;
            }
        }

        /// <summary>
        /// The default of 0 gives the local-machine level described below unless RemoteContext (1)
        /// is assigned.
        /// </summary>
        private long m_nRuleLevel;
        //This value denoted if the rule is implemeted at the localmachine(0 , or if it uses RemoteContext (1)
        public long RuleLevel
        {
            get
            {
                return m_nRuleLevel;
            }
            set
            {
                m_nRuleLevel = value;
            }
        }

        /// <summary>
        /// The default is false, so a new rule counts as standalone only after this is set.
        /// </summary>
        private bool m_bStandAlone;
        //This field identifies if a rule is a parent to other rules, as well as indicates if it has conditions or not
        public bool RuleStandalone
        {
            get
            {
                return m_bStandAlone;
            }
            set
            {
                m_bStandAlone = value;
            }
        }

        /// <summary>
        /// RuleItem1ID and RuleItem2ID carry item indexes only for standalone rules. Rules built
        /// from conditions keep their item indexes in RuleCondition.Item1ID and Item2ID.
        /// </summary>
        private long m_nRuleItem1ID; 
        //The index of the first item passed into a stand alone rule (conditions have their own fields)
        public long RuleItem1ID
        {
            get
            {
                return m_nRuleItem1ID;
            }
            set
            {
                m_nRuleItem1ID = value;
            }
        }

        private long m_nRuleItem2ID;
        //The index of the second item parameter for a stand alone rule
        public long RuleItem2ID
        {
            get
            {
                return m_nRuleItem2ID;
            }
            set
            {
                m_nRuleItem2ID = value;
            }
        }

        private long m_nRelationID;
        //The id of the relation to be evaluated for object reteriveal
        public long RelationID
        {
            get
            {
                return m_nRelationID;
            }
            set
            {
                m_nRelationID = value;
            }
        }
    }
}
