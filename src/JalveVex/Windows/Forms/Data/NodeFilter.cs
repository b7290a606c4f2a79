/*
 * Marks each row node as filtered or not from the filters set on the grid's columns, walking the
 * row tree from its root. The constructor takes a snapshot of which columns have a non-empty
 * filter string, so a filter set later is seen only by a new instance. FilterNodes either clears
 * the Filtered state on every node when no column filters, or tests each data node against every
 * filtering column. A separator node takes its state from its children.
 */
using System;
using System.Collections;

using JalveVex.Collections;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms.Data
{
    internal class NodeFilter : IFilter
    {
        #region Fields
        /// <summary>
        /// Columns whose filter has a non-empty filter string, captured once by the constructor;
        /// the array is empty when none qualify.
        /// </summary>
        private Column[] fcols;
        private Rows rows;

        #endregion

        #region Constructor
        internal NodeFilter(Rows rows)
        {
            this.rows = rows;
            this.FormFilterColumns(this.rows.Columns);
        }

        #endregion

        #region Private
        /// <summary>
        /// Keeps a column only when it has a filter object and that filter's string is non-empty;
        /// the result can be empty but is never null.
        /// </summary>
        private void FormFilterColumns(Columns cols)
        {
            ArrayList fcols = new ArrayList();
            foreach (Column c in cols.Items)
            {
                if (c.Filter != null && c.Filter.FilterString != string.Empty)
                {
                    fcols.Add(c);
                }
            }
            this.fcols = fcols.ToArray(typeof(Column)) as Column[];
        }

        #endregion

        #region IFilter Members

        public void FilterNodes() 
        {
            if (this.rows.Items != null && this.rows.Items.Count > 0)
            {
                // The flag chooses between applying filters and clearing all Filtered states, so
                // removing every filter shows every row again.
                this.FilterNodes(this.rows.Items, this.fcols != null && this.fcols.Length > 0);
            }
        }

        /// <summary>
        /// Returns true only when every node in this collection ends up filtered, or when the
        /// collection is empty and filtering is on; for example children that end hidden, hidden,
        /// visible give false.
        /// </summary>
        private bool FilterNodes(NodeCollection nodes, bool filter)
        { 
            bool pf = filter;
            if (nodes != null && nodes.Count > 0)
            {
                
                foreach (NodeBase n in nodes)
                {
                    // Separator nodes are not tested against cell values; their state comes from
                    // their children below.
                    bool s = n is ISeparatorNode;
                    if (!s)
                    {
                        if (filter)
                        {
                            this.FilterNode(n);
                        }
                        else
                        {
                            n.SetState(NodeState.Filtered, false);
                        }
                    }
                    if (n.HasChildren)
                    {
                        if (!filter)
                        {
                            this.FilterNodes(n.Items, filter);
                            n.SetState(NodeState.Filtered, false);
                        }
                        else if (s || !n.Filtered)
                        {
                            // Children of a data node that is already hidden are not visited, so
                            // their states stay as they were; a separator is always descended
                            // into, and it is hidden exactly when all its children are.
                            bool cf = this.FilterNodes(n.Items, filter);
                            if (s)
                            {
                                n.Filtered = cf;
                            }
                        }
                    }
						
                    // pf turns false at the first visible node and then stays false for the rest
                    // of the loop.
                    if (filter && pf)
                    {
                        pf = n.Filtered;
                    }
                }
            }
            return pf;
        }

        /// <summary>
        /// Tests the columns in order and stops at the first one that hides the node, so a row
        /// stays visible only when every filtering column accepts it.
        /// </summary>
        private void FilterNode(NodeBase node)
        {
            foreach (Column col in this.fcols)
            {
                Filter filter = col.Filter;
                object val = node.GetCellValue(col);
                if (filter.Filters.Count > 0)
                {
                    // Only the first condition is consulted; an operator other than these three
                    // leaves the node's state unchanged for this column.
                    switch (filter.Filters[0].ConditionOperator)
                    {
                        case ConditionOperator.Equals:
                            object filterval = filter.Filters[0].originalValue;
                            // A null filter value hides nothing; otherwise Object.Equals decides,
                            // so a cell value of 5 against a stored 5 shows the row.
                            node.SetState(NodeState.Filtered, (filterval != null && !filterval.Equals(val)));
                            break;
                        case ConditionOperator.Blank:
                            // A non-string value counts as non-blank because the as-cast yields
                            // null, which differs from the empty string.
                            node.SetState(NodeState.Filtered, val != null && val != DBNull.Value && (val as string) != string.Empty);
                            break;
                        case ConditionOperator.NonBlank:
                            node.SetState(NodeState.Filtered, val == null || val == DBNull.Value || (val as string) == string.Empty);
                            break;
                    }
                }
                else
                {
                    // Without conditions the column's FilterMode decides, using the same blank
                    // rule as above; any other mode leaves the state as it was.
                    if (filter.FilterMode == FilterMode.NonBlanks)
                    {
                        node.SetState(NodeState.Filtered, val == null || val == DBNull.Value || (val as string) == string.Empty);
                    }
                    else if (filter.FilterMode == FilterMode.Blanks)
                    {
                        node.SetState(NodeState.Filtered, val != null && val != DBNull.Value && (val as string) != string.Empty);
                    }
                }
                if (node.Filtered)
                {
                    break;
                }
            }
        }

        #endregion
    }
}
