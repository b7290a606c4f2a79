using System;
using System.Collections.Generic;

using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms.Data
{
	public enum FilterMode
	{
		All,
		Blanks,
		NonBlanks,
		Custom,
	}

	public enum ConditionOperator
	{
		Equals,
		Blank,
		NonBlank,
	}

	[Flags]
	public enum GroupOptions
	{
		None = 0,
		SeparateGroups = 0x1,
		IncludeColumnName = 0x2,
	}

	public interface IFilter
	{
		void FilterNodes();
	}

	public interface IGrouper
	{
		void Group(Column[] columns);
		void Group(string[] fields);
		void Group(string[] fields, NodeBase parent);
		void Group(Column[] columns, NodeBase parent);
		void Ungroup(NodeBase parent);
	}

	/// <summary>One condition of a column filter: an operator and the value it compares with.</summary>
	public class FilterCondition
	{
		public readonly ConditionOperator ConditionOperator;
		internal readonly object originalValue;

		public FilterCondition(ConditionOperator conditionOperator, object value)
		{
			this.ConditionOperator = conditionOperator;
			this.originalValue = value;
		}
	}

	/// <summary>
	/// A column's filter: a mode (all, blanks, non-blanks) or conditions; an empty FilterString
	/// means it lets every row through.
	/// </summary>
	public class Filter
	{
		public FilterMode FilterMode;
		public readonly List<FilterCondition> Filters = new List<FilterCondition>();

		public Filter(FilterMode mode)
		{
			this.FilterMode = mode;
		}

		public Filter(ConditionOperator conditionOperator, object value)
		{
			this.FilterMode = FilterMode.Custom;
			this.Filters.Add(new FilterCondition(conditionOperator, value));
		}

		public string FilterString
		{
			get
			{
				if (Filters.Count > 0)
				{
					FilterCondition c = Filters[0];
					return c.ConditionOperator == ConditionOperator.Equals ? "= " + c.originalValue : c.ConditionOperator.ToString();
				}
				return FilterMode == FilterMode.All || FilterMode == FilterMode.Custom ? string.Empty : FilterMode.ToString();
			}
		}
	}

	/// <summary>An entry of a column's filter list: its text and the filter it sets.</summary>
	public class FilterHelper
	{
		public readonly string Text;
		public readonly Filter Filter;

		public FilterHelper(string text, Filter filter)
		{
			this.Text = text;
			this.Filter = filter;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
