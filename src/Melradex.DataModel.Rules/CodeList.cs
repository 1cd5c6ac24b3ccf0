/*
 * Holds the display labels for rule types, comparison operators, copy directions, consistency
 * statuses, logical connectors and consistency types, and converts each label to and from the
 * integer value of its matching enum. The label fields are filled by the Get*Value methods, which
 * Initialization calls together, so every lookup depends on those methods having run first. The
 * *Enum methods match a label with exact string equality and return the enum's integer. The
 * *String methods compare an integer against each enum value and return the stored label. Input
 * that matches nothing falls back to 0, an empty string, or the rule-type defaults.
 */
using System;

namespace Melradex.DataModel.Rules
{
	/// <summary>
	/// A single instance carries all label sets as public fields. Callers can overwrite a label
	/// after initialization, and later lookups then match the new text.
	/// </summary>
	public class CodeList
	{
		/// <summary>
		/// Explicit values 0 and 1 are the integers that RuleTypeEnum returns and RuleTypeString
		/// accepts.
		/// </summary>
		public enum eRuleType
		{
			Rule_Consistency = 0,
			Rule_Graphic = 1
		}

		/// <summary>
		/// These fields stay null until GetRuleTypeValue runs. Before that, RuleTypeEnum matches
		/// only a null argument and RuleTypeString returns null.
		/// </summary>
		public string m_RuleType_Consistency;
		public string m_RuleType_Graphic;

		public void GetRuleTypeValue()
		{
			this.m_RuleType_Consistency = "Rule check consistency";
			this.m_RuleType_Graphic = "Rule disable properties";
		}

		/// <summary>
		/// An unmatched label, including null after initialization, returns Rule_Consistency (0)
		/// rather than a separate "unknown" value. That means "xyz" and "Rule check consistency"
		/// both give 0.
		/// </summary>
		public int RuleTypeEnum(string sTemp)
		{
			if (sTemp == this.m_RuleType_Consistency)
			{
				return Convert.ToInt32(CodeList.eRuleType.Rule_Consistency);
			}
			if (sTemp == this.m_RuleType_Graphic)
			{
				return Convert.ToInt32(CodeList.eRuleType.Rule_Graphic);
			}
			return Convert.ToInt32(CodeList.eRuleType.Rule_Consistency);
		}

		/// <summary>
		/// Any integer other than 1 yields the consistency label, so 0, -5 and 99 all return "Rule
		/// check consistency".
		/// </summary>
		public string RuleTypeString(int eTemp)
		{
			if (Convert.ToInt32(CodeList.eRuleType.Rule_Consistency) == eTemp)
			{
				return this.m_RuleType_Consistency;
			}
			if (Convert.ToInt32(CodeList.eRuleType.Rule_Graphic) == eTemp)
			{
				return this.m_RuleType_Graphic;
			}
			return this.m_RuleType_Consistency;
		}

		/// <summary>
		/// Each Get*Value method writes only its own fields, so their order here does not matter.
		/// Calling this again just rewrites the same labels.
		/// </summary>
		public void Initialization()
		{
			this.GetCopareOperValue();
			this.GetCopyOperValue();
			this.GetStatusValue();
			this.GetLogicalOperValue();
			this.GetConsistencyTypeValue();
			this.GetRuleTypeValue();
		}

		/// <summary>
		/// Operator labels set by GetCopareOperValue. They are compared case-sensitively and
		/// ordinally, so "like" does not match "Like".
		/// </summary>
		public string m_Compare_None;
		public string m_Compare_ExValidation;
		public string m_Compare_ExCalculation;
		public string m_Compare_EQ;
		public string m_Compare_LT;
		public string m_Compare_LE;
		public string m_Compare_GT;
		public string m_Compare_GE;
		public string m_Compare_NE;
		public string m_Compare_IN;
		public string m_Compare_notEmpty;
		public string m_Compare_Empty;
		public string m_Compare_Like;
		public string m_Compare_Even;
		public string m_Compare_Odd;
		public string m_Compare_Uniqueness;
		public string m_Compare_List;

		/// <summary>
		/// The values are implicit, running from Compare_None = 0 to Compare_ExCalculation = 16 in
		/// declaration order (for example Compare_Like = 10). Inserting or reordering members
		/// changes the integers that the conversion methods produce.
		/// </summary>
		public enum eCompareConstants
		{
			Compare_None,
			Compare_EQ,
			Compare_LT,
			Compare_LE,
			Compare_GT,
			Compare_GE,
			Compare_NE,
			Compare_IN,
			Compare_notEmpty,
			Compare_Empty,
			Compare_Like,
			Compare_Even,
			Compare_Odd,
			Compare_Uniqueness,
			Compare_List,
			Compare_ExValidation,
			Compare_ExCalculation
		}

		/// <summary>
		/// Fills the comparison labels. The assignment order differs from the enum order but has no
		/// effect, because each field is set independently.
		/// </summary>
		public void GetCopareOperValue()
		{
			this.m_Compare_EQ = "=";
			this.m_Compare_GE = ">=";
			this.m_Compare_GT = ">";
			this.m_Compare_IN = "IN";
			this.m_Compare_LE = "<=";
			this.m_Compare_LT = "<";
			this.m_Compare_Like = "Like";
			this.m_Compare_None = "None";
			this.m_Compare_NE = "<>";
			this.m_Compare_notEmpty = "Not Empty";
			this.m_Compare_Empty = "Empty";
			this.m_Compare_Even = "Even";
			this.m_Compare_Odd = "Odd";
			this.m_Compare_Uniqueness = "Unique";
			this.m_Compare_List = "Existing List";
			this.m_Compare_ExValidation = "Custom Validation";
			this.m_Compare_ExCalculation = "Custom Update";
		}

		/// <summary>
		/// Tests the label against each stored operator in turn and returns the first match, so
		/// "&lt;=" gives Compare_LE = 3. Because the whole string must match, "&lt;=" is never
		/// confused with "&lt;". The checks run in a fixed sequence, so if two fields held the same
		/// text, the earlier check would win.
		/// </summary>
		public int CompareOperEnum(string sTemp)
		{
			if (sTemp == this.m_Compare_EQ)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_EQ);
			}
			if (sTemp == this.m_Compare_GE)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_GE);
			}
			if (sTemp == this.m_Compare_GT)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_GT);
			}
			if (sTemp == this.m_Compare_LE)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_LE);
			}
			if (sTemp == this.m_Compare_LT)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_LT);
			}
			if (sTemp == this.m_Compare_IN)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_IN);
			}
			if (sTemp == this.m_Compare_Like)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_Like);
			}
			if (sTemp == this.m_Compare_None)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_None);
			}
			if (sTemp == this.m_Compare_NE)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_NE);
			}
			if (sTemp == this.m_Compare_notEmpty)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_notEmpty);
			}
			if (sTemp == this.m_Compare_Empty)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_Empty);
			}
			if (sTemp == this.m_Compare_Uniqueness)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_Uniqueness);
			}
			if (sTemp == this.m_Compare_List)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_List);
			}
			if (sTemp == this.m_Compare_ExValidation)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_ExValidation);
			}
			if (sTemp == this.m_Compare_ExCalculation)
			{
				return Convert.ToInt32(CodeList.eCompareConstants.Compare_ExCalculation);
			}
			// An unrecognized label maps to 0, the value of Compare_None, so it cannot be told
			// apart from "None".
			return 0;
		}

		/// <summary>
		/// Takes a long so it can be called with any stored integer. Each enum value goes through
		/// Convert.ToInt32 and is widened for the comparison. Passing 16 returns "Custom Update".
		/// </summary>
		public string CompareOperString(long eTemp)
		{
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_EQ) == eTemp)
			{
				return this.m_Compare_EQ;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_GE) == eTemp)
			{
				return this.m_Compare_GE;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_GT) == eTemp)
			{
				return this.m_Compare_GT;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_LE) == eTemp)
			{
				return this.m_Compare_LE;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_LT) == eTemp)
			{
				return this.m_Compare_LT;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_IN) == eTemp)
			{
				return this.m_Compare_IN;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_Like) == eTemp)
			{
				return this.m_Compare_Like;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_NE) == eTemp)
			{
				return this.m_Compare_NE;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_None) == eTemp)
			{
				return this.m_Compare_None;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_notEmpty) == eTemp)
			{
				return this.m_Compare_notEmpty;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_Empty) == eTemp)
			{
				return this.m_Compare_Empty;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_Even) == eTemp)
			{
				return this.m_Compare_Even;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_Odd) == eTemp)
			{
				return this.m_Compare_Odd;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_Uniqueness) == eTemp)
			{
				return this.m_Compare_Uniqueness;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_List) == eTemp)
			{
				return this.m_Compare_List;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_ExValidation) == eTemp)
			{
				return this.m_Compare_ExValidation;
			}
			if (Convert.ToInt32(CodeList.eCompareConstants.Compare_ExCalculation) == eTemp)
			{
				return this.m_Compare_ExCalculation;
			}
			// Out-of-range integers return an empty string rather than throwing.
			return "";
		}

		/// <summary>
		/// Copy-direction labels. Each one starts with a symbol prefix followed by padding spaces,
		/// and the *Enum lookup needs that exact spacing.
		/// </summary>
		public string m_Copy_SourceToTarget;
		public string m_Copy_TargetToSource;
		public string m_Copy_BiDir;
		public string m_Copy_BiDirAlways;
		public string m_Copy_SourceToTargetAlways;
		public string m_Copy_TargetToSourceAlways;
		public string m_Copy_TargetToSourceNew;
		public string m_Copy_SourceToTargetNew;
		public string m_Copy_None;

		/// <summary>
		/// The values are assigned explicitly, so declaration order is not numeric order:
		/// BiDirAlways is 6, while SourceToTargetAlways and TargetToSourceAlways are 4 and 5. Each
		/// value from 0 to 8 is used once.
		/// </summary>
		public enum eCopyConstants
		{
			Copy_None,
			Copy_SourceToTarget,
			Copy_TargetToSource,
			Copy_BiDir,
			Copy_BiDirAlways = 6,
			Copy_SourceToTargetAlways = 4,
			Copy_TargetToSourceAlways = 5,
			Copy_TargetToSourceNew = 7,
			Copy_SourceToTargetNew = 8
		}

		/// <summary>
		/// The "SourceToTarget" labels describe copying Item2 into Item1, and the "TargetToSource"
		/// labels describe copying Item1 into Item2.
		/// </summary>
		public void GetCopyOperValue()
		{
			this.m_Copy_SourceToTarget = "<    Copy Item2 to Item1 if Null";
			this.m_Copy_SourceToTargetAlways = "<=   Copy Item2 to Item1";
			this.m_Copy_TargetToSource = ">     Copy Item1 to Item2 if Null";
			this.m_Copy_TargetToSourceAlways = "=>   Copy Item1 to Item2";
			this.m_Copy_BiDir = "<>   Copy Biderectional if Null";
			this.m_Copy_BiDirAlways = "<=>  Copy Biderectional";
			this.m_Copy_None = "|    None";
			this.m_Copy_TargetToSourceNew = "->   Copy Item1 to new Item2";
			this.m_Copy_SourceToTargetNew = "<-   Copy Item2 to new Item1";
		}

		/// <summary>
		/// The full padded label must match. For example, "&lt;=&gt;  Copy Biderectional" returns
		/// Copy_BiDirAlways = 6, and an unknown label returns 0 (Copy_None).
		/// </summary>
		public int CopyOperEnum(string sTemp)
		{
			if (sTemp == this.m_Copy_SourceToTarget)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_SourceToTarget);
			}
			if (sTemp == this.m_Copy_SourceToTargetAlways)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_SourceToTargetAlways);
			}
			if (sTemp == this.m_Copy_TargetToSource)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_TargetToSource);
			}
			if (sTemp == this.m_Copy_TargetToSourceAlways)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_TargetToSourceAlways);
			}
			if (sTemp == this.m_Copy_BiDir)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_BiDir);
			}
			if (sTemp == this.m_Copy_BiDirAlways)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_BiDirAlways);
			}
			if (sTemp == this.m_Copy_None)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_None);
			}
			if (sTemp == this.m_Copy_TargetToSourceNew)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_TargetToSourceNew);
			}
			if (sTemp == this.m_Copy_SourceToTargetNew)
			{
				return Convert.ToInt32(CodeList.eCopyConstants.Copy_SourceToTargetNew);
			}
			return 0;
		}

		/// <summary>
		/// The reverse lookup covers all nine copy values. Any other integer returns an empty
		/// string.
		/// </summary>
		public string CopyOperString(long eTemp)
		{
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_SourceToTarget) == eTemp)
			{
				return this.m_Copy_SourceToTarget;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_SourceToTargetAlways) == eTemp)
			{
				return this.m_Copy_SourceToTargetAlways;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_TargetToSource) == eTemp)
			{
				return this.m_Copy_TargetToSource;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_TargetToSourceAlways) == eTemp)
			{
				return this.m_Copy_TargetToSourceAlways;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_BiDir) == eTemp)
			{
				return this.m_Copy_BiDir;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_BiDirAlways) == eTemp)
			{
				return this.m_Copy_BiDirAlways;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_None) == eTemp)
			{
				return this.m_Copy_None;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_TargetToSourceNew) == eTemp)
			{
				return this.m_Copy_TargetToSourceNew;
			}
			if (Convert.ToInt32(CodeList.eCopyConstants.Copy_SourceToTargetNew) == eTemp)
			{
				return this.m_Copy_SourceToTargetNew;
			}
			return "";
		}

		/// <summary>
		/// Status labels. In the text, Status_Warning_High displays as "Warning" and
		/// Status_Warning_Low displays as "Log".
		/// </summary>
		public string m_Status_OK;
		public string m_Status_Warning_Low;
		public string m_Status_Warning_High;
		public string m_Status_Error;
		public string m_Status_DisplayOnly;

		/// <summary>
		/// Implicit values from Status_OK = 0 to Status_DisplayOnly = 4.
		/// </summary>
		public enum eConsistencyStatus
		{
			Status_OK,
			Status_Warning_Low,
			Status_Warning_High,
			Status_Error,
			Status_DisplayOnly
		}

		/// <summary>
		/// Fills the five status labels used by StatusEnum and StatusString.
		/// </summary>
		public void GetStatusValue()
		{
			this.m_Status_DisplayOnly = "Display only";
			this.m_Status_Error = "Error";
			this.m_Status_OK = "OK";
			this.m_Status_Warning_High = "Warning";
			this.m_Status_Warning_Low = "Log";
		}

		/// <summary>
		/// Given "Log", this returns Status_Warning_Low = 1.
		/// </summary>
		public int StatusEnum(string sTemp)
		{
			if (sTemp == this.m_Status_DisplayOnly)
			{
				return Convert.ToInt32(CodeList.eConsistencyStatus.Status_DisplayOnly);
			}
			if (sTemp == this.m_Status_Error)
			{
				return Convert.ToInt32(CodeList.eConsistencyStatus.Status_Error);
			}
			if (sTemp == this.m_Status_OK)
			{
				return Convert.ToInt32(CodeList.eConsistencyStatus.Status_OK);
			}
			if (sTemp == this.m_Status_Warning_High)
			{
				return Convert.ToInt32(CodeList.eConsistencyStatus.Status_Warning_High);
			}
			if (sTemp == this.m_Status_Warning_Low)
			{
				return Convert.ToInt32(CodeList.eConsistencyStatus.Status_Warning_Low);
			}
			// An unmatched label returns 0, which is Status_OK, so unknown text reads as OK.
			return 0;
		}

		public string StatusString(long eTemp)
		{
			if (Convert.ToInt32(CodeList.eConsistencyStatus.Status_DisplayOnly) == eTemp)
			{
				return this.m_Status_DisplayOnly;
			}
			if (Convert.ToInt32(CodeList.eConsistencyStatus.Status_Error) == eTemp)
			{
				return this.m_Status_Error;
			}
			if (Convert.ToInt32(CodeList.eConsistencyStatus.Status_OK) == eTemp)
			{
				return this.m_Status_OK;
			}
			if (Convert.ToInt32(CodeList.eConsistencyStatus.Status_Warning_High) == eTemp)
			{
				return this.m_Status_Warning_High;
			}
			if (Convert.ToInt32(CodeList.eConsistencyStatus.Status_Warning_Low) == eTemp)
			{
				return this.m_Status_Warning_Low;
			}
			return "";
		}

		/// <summary>
		/// Connector labels. Logical_Empty is an empty string, not null.
		/// </summary>
		public string m_Logical_And;
		public string m_Logical_Or;
		public string m_Logical_Empty;

		public enum eLogicalOper
		{
			Logical_Empty,
			Logical_And,
			Logical_Or
		}

		/// <summary>
		/// Because m_Logical_Empty is "", an empty input to LogicalOperEnum is a real match rather
		/// than a fallback.
		/// </summary>
		public void GetLogicalOperValue()
		{
			this.m_Logical_Empty = "";
			this.m_Logical_And = "AND";
			this.m_Logical_Or = "OR";
		}

		/// <summary>
		/// "AND" returns 1 and "OR" returns 2. The match is case-sensitive, so "and" falls through
		/// to 0, the same result as "".
		/// </summary>
		public int LogicalOperEnum(string sTemp)
		{
			if (sTemp == this.m_Logical_And)
			{
				return Convert.ToInt32(CodeList.eLogicalOper.Logical_And);
			}
			if (sTemp == this.m_Logical_Or)
			{
				return Convert.ToInt32(CodeList.eLogicalOper.Logical_Or);
			}
			if (sTemp == this.m_Logical_Empty)
			{
				return Convert.ToInt32(CodeList.eLogicalOper.Logical_Empty);
			}
			return 0;
		}

		/// <summary>
		/// Both 0 and any unknown integer return "", so the output alone does not show whether the
		/// input was valid.
		/// </summary>
		public string LogicalOperString(long eTemp)
		{
			if (Convert.ToInt32(CodeList.eLogicalOper.Logical_And) == eTemp)
			{
				return this.m_Logical_And;
			}
			if (Convert.ToInt32(CodeList.eLogicalOper.Logical_Or) == eTemp)
			{
				return this.m_Logical_Or;
			}
			if (Convert.ToInt32(CodeList.eLogicalOper.Logical_Empty) == eTemp)
			{
				return this.m_Logical_Empty;
			}
			return "";
		}

		/// <summary>
		/// Reads the consistency-type labels, which GetConsistencyTypeValue must fill first. Value
		/// 3 returns "Disabled", and unknown values return "".
		/// </summary>
		public string ConsistencyTypeString(int eTemp)
		{
			if (Convert.ToInt32(CodeList.eConsistencyType.Type_Empty) == eTemp)
			{
				return this.m_ConsistencyType_Empty;
			}
			if (Convert.ToInt32(CodeList.eConsistencyType.Type_Consistency) == eTemp)
			{
				return this.m_ConsistencyType_Consistency;
			}
			if (Convert.ToInt32(CodeList.eConsistencyType.Type_Copy) == eTemp)
			{
				return this.m_ConsistencyType_Copy;
			}
			if (Convert.ToInt32(CodeList.eConsistencyType.Type_Displayed) == eTemp)
			{
				return this.m_ConsistencyType_Displayed;
			}
			return "";
		}

		/// <summary>
		/// An empty string matches Type_Empty = 0, and unknown text also returns 0.
		/// </summary>
		public int ConsistencyTypeEnum(string sTemp)
		{
			if (sTemp == this.m_ConsistencyType_Empty)
			{
				return Convert.ToInt32(CodeList.eConsistencyType.Type_Empty);
			}
			if (sTemp == this.m_ConsistencyType_Consistency)
			{
				return Convert.ToInt32(CodeList.eConsistencyType.Type_Consistency);
			}
			if (sTemp == this.m_ConsistencyType_Copy)
			{
				return Convert.ToInt32(CodeList.eConsistencyType.Type_Copy);
			}
			if (sTemp == this.m_ConsistencyType_Displayed)
			{
				return Convert.ToInt32(CodeList.eConsistencyType.Type_Displayed);
			}
			return 0;
		}

		/// <summary>
		/// Implicit values 0 to 3. Type_Displayed is labelled "Disabled".
		/// </summary>
		public enum eConsistencyType
		{
			Type_Empty,
			Type_Consistency,
			Type_Copy,
			Type_Displayed
		}

		public string m_ConsistencyType_Empty;
		public string m_ConsistencyType_Consistency;
		public string m_ConsistencyType_Copy;
		public string m_ConsistencyType_Displayed;

		/// <summary>
		/// Type_Copy's label, "Copy &amp; Consistency", contains an ampersand that must appear
		/// exactly in any input meant to match it.
		/// </summary>
		public void GetConsistencyTypeValue()
		{
			this.m_ConsistencyType_Empty = "";
			this.m_ConsistencyType_Consistency = "Consistency";
			this.m_ConsistencyType_Copy = "Copy & Consistency";
			this.m_ConsistencyType_Displayed = "Disabled";
		}

		/// <summary>
		/// Implicit values 0, 1 and 2. No label or conversion method is defined for this enum in
		/// the class.
		/// </summary>
		public enum eValueType
		{
			lValueType_Attribute,
			lValueType_Value,
			lValueType_Assembly
		}

		/// <summary>
		/// Access levels rise from m_Access_Denied, which keeps the default long value 0, through
		/// View (1) and Modify (2) to Full (3). These are instance fields, so they can be changed
		/// per object.
		/// </summary>
		public long m_Access_Full = 3L;
		public long m_Access_Modify = 2L;
		public long m_Access_View = 1L;
		public long m_Access_Denied;
	}
}
