using System;
using System.Collections.Generic;

namespace Melradex.DataModel.Rules
{
    /// <summary>
    /// Holds one condition row of a rule. Every field starts at zero or null until it is assigned,
    /// so CondType, Func1, Func2 and PropertyValue read as null on a new instance.
    /// </summary>
    public class RuleCondition
    {
        private long m_nTypeConsistency;
        public long TypeConsistency
        {
            get
            {
                return m_nTypeConsistency;
            }
            set
            {
                m_nTypeConsistency = value;
            }
        }

        private long m_nRuleID;
        /// <summary>
        /// PK for RULE table
        /// </summary>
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

        private long m_nRuleCondID;
        /// <summary>
        /// PK and Unique ID for the condition
        /// </summary>
        public long RuleCondID
        {
            get
            {
                return m_nRuleCondID;
            }
            set
            {
                m_nRuleCondID = value;
            }
        }

        private long m_nRuleSeq;
        /// <summary>
        /// The sequence in which the rules will be evaluated
        /// </summary>
        public long RuleSeq
        {
            get
            {
                return m_nRuleSeq;
            }
            set
            {
                m_nRuleSeq = value;
            }
        }

        private string m_sCondType;
        /// <summary>
        /// The type of rule condition R-Compare to Remote Context,C-Compare to an attribute,
        /// @-Compare to a value,a@-current value of an object
        /// </summary>
        public string CondType
        {
            get
            {
                return m_sCondType;
            }
            set
            {
                m_sCondType = value;
            }

        }

        private long m_nItem1ID;
        /// <summary>
        /// THe items index for the main object
        /// </summary>
        public long Item1ID
        {
            get
            {
                return m_nItem1ID;
            }
            set
            {
                m_nItem1ID = value;
            }
        }

        private long m_nAttribute1ID;

        /// <summary>
        /// THe attribute index base on the Attribute description table
        /// </summary>
        public long Attribute1ID
        {
            get
            {
                return m_nAttribute1ID;
            }
            set
            {
                m_nAttribute1ID = value;
            }
        }

        private string m_sFunc1;
        /// <summary>
        /// A special function to be performed on Attribute 1 value
        /// </summary>
        public string Func1
        {
            get
            {
                return m_sFunc1;
            }
            set
            {
                m_sFunc1 = value;
            }
        }

        private long m_nStart1;
        /// <summary>
        /// The start position for the substring function 
        /// </summary>
        public long Start1
        {
            get
            {
                return m_nStart1;
            }
            set
            {
                m_nStart1 = value;
            }
        }

        private long m_nLen1;
        /// <summary>
        /// The length of characters to operate on in a substring function
        /// </summary>
        public long Len1
        {
            get
            {
                return m_nLen1;
            }
            set
            {
                m_nLen1 = value;
            }
        }

        private long m_nItem2ID;

        /// <summary>
        /// The Items index for the secondary object of the condition
        /// </summary>
        public long Item2ID
        {
            get
            {
                return m_nItem2ID;
            }
            set
            {
                m_nItem2ID = value;
            }
        }

        private long m_nAttribute2ID;
        /// <summary>
        /// The attribute index base on the Attribute description table
        /// </summary>

        public long Attribute2ID
        {
            get
            {
                return m_nAttribute2ID;
            }
            set
            {
                m_nAttribute2ID = value;
            }
        }

        private string m_sFunc2;
        /// <summary>
        /// A special function to be performed on Attribute 2 value
        /// </summary>
        public string Func2
        {
            get
            {
                return m_sFunc2;
            }
            set
            {
                m_sFunc2 = value;
            }
        }

        private long m_nStart2;
        /// <summary>
        /// The start position for the substring function
        /// </summary>
        public long Start2
        {
            get
            {
                return m_nStart2;
            }
            set
            {
                m_nStart2 = value;
            }
        }

        private long m_nLen2;
        /// <summary>
        /// The length of characters to operate on in a substring function
        /// </summary>
        public long Len2
        {
            get
            {
                return m_nLen2;
            }
            set
            {
                m_nLen2 = value;
            }
        }

        private long m_nCopyOper;
        /// <summary>
        /// The operator value for the evaluation(Copy 'to the right->' Item2)
        /// </summary>
        public long CopyOper
        {
            get
            {
                return m_nCopyOper;
            }
            set
            {
                m_nCopyOper = value;
            }
        }

        private long m_nCompareOper;
        /// <summary>
        /// The operator to compare Attribute1 to Attribute2
        /// if Item2 is type "A"pplication Property, this becomes the value to Copy(Item1->Item2) 
        /// </summary>
        public long CompareOper
        {
            get
            {
                return m_nCompareOper;
            }
            set
            {
                m_nCompareOper = value;
            }
        }

        private long m_nRuleStatus;
        /// <summary>
        /// The status of the rule (Passed/Failed) performed in the evaluation
        /// </summary>
        public long RuleStatus
        {
            get
            {
                return m_nRuleStatus;
            }
            set
            {
                m_nRuleStatus = value;
            }
        }

        private long m_nLogicalOper;
        /// <summary>
        /// The logical operator indicating the next rule condition.
        /// </summary>
        public long LogicalOper
        {
            get
            {
                return m_nLogicalOper;
            }
            set
            {
                m_nLogicalOper = value;
            }
        }

        private string m_PropertyValue;
        /// <summary>
        /// The value/row in choices that is selected by the user when rule condition uses choices
        /// </summary>
        public string PropertyValue
        {
            get
            {
                return m_PropertyValue;
            }
            set
            {
                m_PropertyValue = value;
            }
        }
    }

    /// <summary>
    /// Typed list of RuleCondition built on CollectionBase. Positions follow insertion order, and
    /// Item looks entries up by that position.
    /// </summary>
    public class RuleConditions : System.Collections.CollectionBase
    {
        /// <summary>
        /// Appends to the end, so list order follows the order of Add calls, not RuleSeq.
        /// </summary>
        public void Add(RuleCondition RuleCond)
        {
            this.List.Add(RuleCond);
        }

        /// <summary>
        /// Matching uses Equals. RuleCondition keeps default reference equality, so only the same
        /// instance is removed, not another object with equal field values. CollectionBase raises
        /// ArgumentException when the instance is not in the list.
        /// </summary>
        public void Remove(RuleCondition RuleCond)
        {
            this.List.Remove(RuleCond);
        }

        /// <summary>
        /// Zero-based positional lookup that walks the list from the start on every call. A
        /// negative index, or one at or beyond Count, returns null instead of throwing, so callers
        /// must check the result for null. With three conditions, Item(2) returns the last one and
        /// Item(3) returns null.
        /// </summary>
        public RuleCondition Item(long nIndex)
        {
            RuleCondition objCond = null;
            // The counter advances only after the comparison, so the first element matches index
            // 0.
            long nPos = 0;

            foreach (RuleCondition RuleCond in List)
            {
                if (nIndex == nPos)
                {
                    return RuleCond;
                }
                nPos = nPos + 1;
            }

            // objCond is never reassigned, so reaching this line always yields null.
            return objCond;
        }

    }
}
