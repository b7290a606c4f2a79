/*
 * Regroups the children of a parent node by the values of one or more columns, and can flatten
 * them back. Grouping first pulls every node of the subtree into a tree of Collector objects keyed
 * by cell value, clearing child collections on the way. It then rebuilds parent.Items from that
 * tree, either under GroupNode separators labelled by key or, without separators, by nesting each
 * group's later rows under its first row. The GroupOptions flags choose the layout and whether
 * group nodes carry their column. Ungroup gathers the non-separator nodes back into one flat list
 * under the parent.
 */
using System;
using System.Collections;

using JalveVex.Collections;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms.Data
{
    internal class NodeGrouper : IGrouper
    {
        #region Fields

        private Rows rows;
        /// <summary>
        /// Columns used at each grouping level, set by the GetIndexes overloads before any
        /// Collector is built; level i of the Collector tree uses groupCols[i].
        /// </summary>
        internal Column[] groupCols;
        /// <summary>
        /// Flags tested by IsAllowed; the one-argument constructor leaves this field at its default
        /// value.
        /// </summary>
        private GroupOptions options;

        #endregion

        #region Constructor

        internal NodeGrouper(Rows rows)
        {
            this.rows = rows;
        }

        internal NodeGrouper(Rows rows, GroupOptions options) : this(rows)
        {
            this.options = options;
        }

        #endregion

        #region Private

        /// <summary>
        /// Maps each column to its index in the column field map, which ProcessNode uses to read
        /// cell values; returns null for a null or empty array, which makes Group do nothing.
        /// </summary>
        private int[] GetIndexes(Column[] columns)
        {
            if (columns != null && columns.Length > 0)
            {
                Columns cols = this.rows.Columns;
                int[] indexes = new int[columns.Length];
                this.groupCols = columns;

                for (int i = 0; i < columns.Length; i++)
                {
                    indexes[i] = cols.FieldMapIndexOf(columns[i]);
                }

                return indexes;
            }
            return null;
        }

        /// <summary>
        /// Resolves each field name to its column before taking its field map index, so groupCols
        /// matches the indexes position by position.
        /// </summary>
        private int[] GetIndexes(string[] fields)
        {
            if (fields != null && fields.Length > 0)
            {
                int[] indexes = new int[fields.Length];
                Columns cols = this.rows.Columns;
                this.groupCols = new Column[fields.Length];

                for (int i = 0; i < fields.Length; i++)
                {
                    Column col = cols.GetColumnFromFieldName(fields[i]);
                    this.groupCols[i] = col;
                    indexes[i] = cols.FieldMapIndexOf(col);
                }

                return indexes;
            }
            return null;
        }

        /// <summary>
        /// Creates one GroupNode per key in first-seen order, labelled with Convert.ToString of the
        /// key, and puts under it the single node, the list of nodes or, recursively, the next
        /// level's groups.
        /// </summary>
        private void BuildSeparatedNodes(NodeCollection nodes, Collector group)
        {
            Column p = IsAllowed(GroupOptions.IncludeColumnName) ? group.Column : null;
            for (int i = 0; i < group.Keys.Count; i++)
            {
                GroupNode cn = new GroupNode(Convert.ToString(group.Keys[i]), p);
                nodes.Add(cn);

                object o = group.Values[i];

                if (o is NodeBase)
                {
                    cn.Items.Add((o as NodeBase));
                }
                else if (o is ArrayList)
                {
                    ArrayList oarr = o as ArrayList;
                    cn.Items.AddRange((NodeBase[])oarr.ToArray(typeof(NodeBase)));
                }
                else if (o is Collector)
                {
                    BuildSeparatedNodes(cn.Items, o as Collector);
                }
            }
        }

        /// <summary>
        /// Without separators, nested Collectors are flattened into the same collection, and a list
        /// of rows becomes its first row with the others as its children; for example rows A and C
        /// sharing a key produce A with child C.
        /// </summary>
        private void BuildNodes(NodeCollection nodes, Collector group)
        {
            for (int i = 0; i < group.Keys.Count; i++)
            {
                object o = group.Values[i];

                if (o is NodeBase)
                {
                    nodes.Add((o as NodeBase));
                }
                else if (o is ArrayList)
                {
                    NodeBase[] arr = (NodeBase[])(o as ArrayList).ToArray(typeof(NodeBase));
                    // A list always holds at least two nodes, because ProcessNode only creates one
                    // when a second node arrives, so temp has at least one element.
                    NodeBase[] temp = new NodeBase[arr.Length - 1];
                    Array.Copy(arr, 1, temp, 0, temp.Length);
                    arr[0].Items.AddRange(temp);
                    nodes.Add(arr[0]);
                }
                else if (o is Collector)
                {
                    BuildNodes(nodes, o as Collector);
                }
            }
        }

        /// <summary>
        /// Walks the subtree depth first, feeding every node to the top-level Collector and then
        /// clearing its children, so grouping rebuilds the tree from a flat set of rows.
        /// </summary>
        private void CollectNodes(NodeCollection nodes, int[] indexes, Collector collector)
        {
            foreach (NodeBase n in nodes)
            {
                this.ProcessNode(n, indexes, 0, collector);

                if (n.HasChildren)
                {
                    this.CollectNodes(n.Items, indexes, collector);
                    n.Items.Clear();
                }
            }
        }

        private Collector ParseAllNodes(int[] indexes, NodeBase parent)
        {
            Collector collector = new Collector(this.groupCols[0]);
            this.CollectNodes(parent.Items, indexes, collector);
            parent.Items.Clear();

            return collector;
        }

        /// <summary>
        /// Each Values entry is a NodeBase while only one node has the key, an ArrayList of nodes
        /// at the last level once more arrive, or a Collector for the next column at earlier
        /// levels. For example, grouping on one column, rows A(x), B(y), C(x) give keys x, y with
        /// values [A, C] and B.
        /// </summary>
        private void ProcessNode(NodeBase n, int[] indexes, int startindex, Collector collector)
        {
            // Separator nodes are not collected, so earlier group nodes are lost once the
            // collections are cleared.
            if (n is ISeparatorNode)
            {
                return;
            }
            int colIndex = indexes[startindex];
            object val = n[colIndex];

            // ArrayList.IndexOf compares keys with Equals, so a null cell value forms its own
            // group.
            int index = collector.Keys.IndexOf(val);
            if (index != -1)
            {
                object o = collector.Values[index];

                if (o is NodeBase)
                {
                    if (startindex == indexes.Length - 1)
                    {
                        ArrayList arr = new ArrayList(new NodeBase[] { o as NodeBase, n });
                        collector.Values[index] = arr;
                        return;
                    }
                    // Moves the single earlier node down into a new Collector for the next column,
                    // and the current node after it.
                    NodeBase nb = o as NodeBase;
                    Collector c = new Collector(this.groupCols[startindex + 1]);
                    this.ProcessNode(nb, indexes, startindex + 1, c);
                    this.ProcessNode(n, indexes, startindex + 1, c);
                    collector.Values[index] = c;
                    return;
                }
                else if (o is ArrayList)
                {
                    (o as ArrayList).Add(n);
                    return;
                }
                else if (o is Collector)
                {
                    Collector c = o as Collector;
                    this.ProcessNode(n, indexes, startindex + 1, c);
                }
            }
            else
            {
                // A new key keeps the node itself until a second node with the same key arrives.
                collector.Keys.Add(val);
                collector.Values.Add(n);
            }
        }

        /// <summary>
        /// True when options shares a flag with feature.
        /// </summary>
        private bool IsAllowed(GroupOptions feature)
        {
            return ((this.options & feature) != GroupOptions.None);
        }

        #endregion

        #region IGrouper Members

        public void Group(Column[] columns)
        {
            this.Group(this.GetIndexes(columns), this.rows.RootNode);
        }

        public void Group(string[] fields)
        {
            this.Group(this.GetIndexes(fields), this.rows.RootNode);
        }

        public void Group(string[] fields, NodeBase parent)
        {
            this.Group(this.GetIndexes(fields), parent);
        }

        public void Group(Column[] columns, NodeBase parent)
        {
            this.Group(this.GetIndexes(columns), parent);
        }

        private void Group(int[] indexes, NodeBase parent)
        {
            if (indexes != null && indexes.Length > 0)
            {
                // BeginUpdate and EndUpdate bracket the rebuild, with EndUpdate in finally so it
                // runs even when the rebuild throws.
                this.rows.BeginUpdate();
                try
                {
                    Collector collector = this.ParseAllNodes(indexes, parent);
                    NodeCollection ncol = parent.Items;

                    if (this.IsAllowed(GroupOptions.SeparateGroups))
                    {
                        this.BuildSeparatedNodes(ncol, collector);
                    }
                    else
                    {
                        this.BuildNodes(ncol, collector);
                    }
                }
                finally
                {
                    this.rows.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Keys and Values are parallel lists: Values[i] holds what has been collected for Keys[i],
        /// and Column is the column whose values form the keys at this level.
        /// </summary>
        internal class Collector
        {
            internal readonly ArrayList Keys;
            internal readonly ArrayList Values;
            internal readonly Column Column;

            public Collector(Column col)
            {
                this.Column = col;
                
                this.Keys = new ArrayList();
                this.Values = new ArrayList();
                
            }
        }

        #endregion

        #region Ungroup
        /// <summary>
        /// Collects non-separator nodes in pre-order, each node before its descendants, and clears
        /// each collection after walking it, so every node ends with no children.
        /// </summary>
        private void CollectNodesForUngroup(NodeCollection nodes, ArrayList collector)
        {
            if (nodes.Count > 0)
            {
                foreach (NodeBase n in nodes)
                {
                    if (!(n is ISeparatorNode))
                    {
                        collector.Add(n);
                    }
                    if (n.HasChildren)
                    {
                        this.CollectNodesForUngroup(n.Items, collector);
                    }
                }
                nodes.Clear();
            }
        }

        /// <summary>
        /// Rebuilds parent.Items as a flat list of all its former non-separator descendants; for
        /// example a group node holding rows A and C yields A, C directly under the parent.
        /// </summary>
        public void Ungroup(NodeBase parent)
        {
            ArrayList collector = new ArrayList();
            this.CollectNodesForUngroup(parent.Items, collector);
            if (collector.Count > 0)
            {
                ((ExtendedCollection)parent.Items).AddRange(collector);
            }
        }
        #endregion
    }
}
