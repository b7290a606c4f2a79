using System;
using System.Collections;
using System.ComponentModel;
using JalveVex.Collections;
using System.Windows.Forms;

namespace JalveVex.Windows.Forms.Grids
{
    /// <summary>
    /// Represents the collection of columns
    /// </summary>
    [Serializable()]
    [Editor("JalveVex.Windows.Forms.Design.ColumnCollectionEditor, JalveVex.FlyGrid.Design", typeof(System.Drawing.Design.UITypeEditor))]
    [ListBindable(false)]
    public class ColumnCollection : ExtendedCollection
    {
        #region Fields
        /// <summary>
        /// The owning Columns, used for lookups by field name.
        /// </summary>
        private Columns columns;
        /// <summary>
        /// Set when a change that needs a field map refresh arrives while no one is listening or
        /// notifications are suspended, so it can be done later.
        /// </summary>
        internal bool shouldRefreshMap;

        #endregion

        #region Constructor
        /// <summary>
        /// Initialize a new instance of the <see cref="ColumnCollection"/>
        /// </summary>
        /// <param name="columns">The columns with which the collection associated</param>
        public ColumnCollection(Columns columns)
        {
            // Null columns are not accepted in this collection.
            this.CheckOnNull = true;
            this.columns = columns;
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="ColumnCollection"/>
        /// </summary>
        /// <param name="columns">The columns with which the collection associated</param>
        /// <param name="cols">An array of columns</param>
        public ColumnCollection(Columns columns, Column[] cols) : this(columns)
        {
            if (cols != null && cols.Length > 0)
            {
                base.AddRange(cols);
            }
        }

        #endregion

        #region Internal methods

		internal Column GetColumn(int index)
		{
			return this[index];
		}

        #endregion

        #region Indexer
        /// <summary>
        /// Items indexer. Gets or sets the column at the specified index
        /// </summary>
        public Column this[int index]
        {
            get { return this.InnerList[index] as Column; }
            set
            {
                // Assigning the same column again does nothing, so its handlers are not attached
                // twice.
                Column old = this[index];
                if (old != value)
                {
                    this.DisconnectFromColumn(old);
                    this.OnColumnRemoved(index, old);
                    this.InnerList[index] = value;
                    // Replacement is reported as a removal and an insert at the same index.
                    this.OnColumnInserted(index, value);
                    this.ConnectToColumn(value);
                }
            }
        }

        /// <summary>
        /// Get the <see cref="Column"/> that has the specified field name
        /// </summary>
		[Browsable(false)]
        public Column this[string fieldName]
        {
            get
            {
                // A collection with no owning Columns cannot look up by field name.
                if (this.columns == null) return null;
                return this.columns.GetColumnFromFieldName(fieldName);
            }
        }
        #endregion

        #region Public methods and properties
        /// <summary>
        /// Dispose the collection and all columns it contains
        /// </summary>
        /// <param name="disposing">true if the function is called explicitly by the client code, false if from the finalizer</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Column col in this)
                {
                    // Owner is cleared first so the column does not report back to this collection
                    // while it is being disposed.
                    col.Owner = null;
                    col.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds elements of the specified array to the <see cref="System.Collections.ArrayList"/>
        /// </summary>
        /// <param name="cols">The array whose elements should be added to the end of the <see cref="System.Collections.ArrayList"/></param>
        public void AddRange(Column[] cols)
        {
            base.AddRange(cols);
        }

        /// <summary>
        /// Adds an object to the end of the <see cref="System.Collections.ArrayList"/>
        /// </summary>
        /// <param name="col">A column to be added to the end of the <see cref="System.Collections.ArrayList"/></param>
        /// <returns>The index at which the column has been added</returns>
        public override int Add(object col)
        {
            return base.Add(col);
        }
        #endregion

        #region Delegates and event handlers
        internal delegate void ColumnInsertedHandler(int index, object value);

        /// <summary>
        /// Every handler here must have a match in DisconnectFromColumn, or removed columns keep
        /// calling into this collection.
        /// </summary>
        private void ConnectToColumn(Column col)
        {
            col.Changed += new ColumnChangedHandler(OnColumnChanged);
            col.SortOrderChanging += new SortOrderChangingHandler(this.OnColumnSortOrderChanging);
            col.SortOrderChanged += new SortOrderChangedHandler(this.OnColumnSortOrderChanged);
            col.ColumnVisibilityChanged += new ColumnPropertyChangedHandler(this.OnColumnVisibilityChanged);
            col.ColumnWidthChanged += new ColumnPropertyChangedHandler(this.OnColumnWidthChanged);
            col.ColumnFitChanged += new EventHandler(this.OnColumnFitChanged);
            col.FieldNameChanging += new ColumnFieldNameChangingHandler(this.OnColumnFieldNameChanging);
            col.FieldNameChanged += new ColumnFieldNameChangedHandler(this.OnColumnFieldNameChanged);
            col.FilterChanged += new FilterSummaryChangedHandler(this.OnColumnFilterChanged);
            col.SummaryChanged += new FilterSummaryChangedHandler(this.OnColumnSummaryChanged);
        }

        private void DisconnectFromColumn(Column col)
        {
            col.Changed -= new ColumnChangedHandler(OnColumnChanged);
            col.SortOrderChanging -= new SortOrderChangingHandler(this.OnColumnSortOrderChanging);
            col.SortOrderChanged -= new SortOrderChangedHandler(this.OnColumnSortOrderChanged);
            col.ColumnVisibilityChanged -= new ColumnPropertyChangedHandler(this.OnColumnVisibilityChanged);
            col.ColumnWidthChanged -= new ColumnPropertyChangedHandler(this.OnColumnWidthChanged);
            col.ColumnFitChanged -= new EventHandler(this.OnColumnFitChanged);
            col.FieldNameChanging -= new ColumnFieldNameChangingHandler(this.OnColumnFieldNameChanging);
            col.FieldNameChanged -= new ColumnFieldNameChangedHandler(this.OnColumnFieldNameChanged);
            col.FilterChanged -= new FilterSummaryChangedHandler(this.OnColumnFilterChanged);
            col.SummaryChanged -= new FilterSummaryChangedHandler(this.OnColumnSummaryChanged);
        }
        private bool OnColumnFieldNameChanging(object column, string newFieldName)
        {
           // Any subscriber may veto a field name change; with none, the change is allowed.
           return this.ColumnFieldChanging == null || this.ColumnFieldChanging.Invoke(column, newFieldName);
        }
        private void OnColumnFieldNameChanged(object column)
        {
            // A renamed field changes which data the column shows, so the whole column is redrawn
            // and the map refreshed.
            this.OnColumnChanged(column, InvalidationMode.FullColumn, true);
        }

        #endregion

        #region Overrides

        internal event ColumnInsertedHandler ColumnInserted;
        internal event ColumnInsertedHandler ColumnRemoved;
        internal event ColumnChangedHandler ColumnChanged;
        internal event SortOrderChangedHandler ColumnSortOrderChanged;
        internal event SortOrderChangingHandler ColumnSortOrderChanging;
        internal event ColumnPropertyChangedHandler ColumnWidthChanged;
        internal event FilterSummaryChangedHandler ColumnFilterChanged;
        internal event FilterSummaryChangedHandler ColumnSummaryChanged;
        internal event EventHandler ColumnFitChanged;
        internal event ColumnFieldNameChangingHandler ColumnFieldChanging;

        private void OnColumnChanged(object value, InvalidationMode mode, bool refreshMap)
        {
            // While suspended, or with no listener, the change is dropped and only the map refresh
            // request is kept.
            if (this.ColumnChanged != null && !IsSuspended)
            {
                this.ColumnChanged(value, mode, refreshMap);
            }
            else
            {
                if (refreshMap)
                {
                    this.shouldRefreshMap = true;
                }
            }
        }

        private void OnColumnRemoved(int index, object value)
        {
            if (this.ColumnRemoved != null) this.ColumnRemoved(index, value);
        }

        private void OnColumnInserted(int index, object value)
        {
            if (this.ColumnInserted != null) this.ColumnInserted(index, value);
        }

        private void OnColumnFitChanged(object sender, EventArgs e)
        {
            if (this.ColumnFitChanged != null) this.ColumnFitChanged(sender, e);
        }

        private void OnColumnSummaryChanged(Column column)
        {
            if (this.ColumnSummaryChanged != null) this.ColumnSummaryChanged(column);
        }

        private void OnColumnFilterChanged(Column column)
        {
            if (this.ColumnFilterChanged != null) this.ColumnFilterChanged(column);
        }

        private void OnColumnSortOrderChanged(object column)
        {
            if (this.ColumnSortOrderChanged != null) this.ColumnSortOrderChanged(column);
        }

        private void OnColumnSortOrderChanging(object column, SortOrder value, ref bool sorted)
        {
            if (this.ColumnSortOrderChanging != null) this.ColumnSortOrderChanging(column, value, ref sorted);
        }
        private void OnColumnVisibilityChanged(object column)
        {
            // Showing or hiding a column moves the others, so the whole grid is invalidated.
            this.OnColumnChanged(column, InvalidationMode.Full, true);
        }

        /// <summary>
        /// Dispose the <see cref="ColumnCollection"/> and all the columns together
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            base.Dispose();
        }

        private void OnColumnWidthChanged(object column)
        {
            if (this.ColumnWidthChanged != null) this.ColumnWidthChanged(column);
        }

        #endregion

        #region Protected
        /// <summary>
        /// Called when all items are removed from the collection
        /// </summary>
        protected override void OnClearComplete()
        {
            // A null column tells listeners that everything changed at once.
            if (this.ColumnChanged != null) this.ColumnChanged(null, InvalidationMode.Full, true);
            base.OnClearComplete ();
        }
        
        /// <summary>
        /// Called immediately before the clearing of all the elements in the <see cref="ColumnCollection"/> instance begins
        /// </summary>
        protected override void OnClear()
        {
            // Handlers are detached before the items leave, while they can still be walked.
            if (this.Count > 0)
            {
                foreach (Column col in this)
                {
                    if (col != null)
                    {
                        this.DisconnectFromColumn(col);
                    }
                }
            }
            base.OnClear();
        }
        
        /// <summary>
        /// Occurs after an element is inserted into the <see cref="ColumnCollection"/> instance
        /// </summary>
        /// <param name="index">The index at which to insert the value</param>
        /// <param name="value">The value to insert. The value can be a null reference</param>
        protected override void OnInsertComplete(int index, object value) 
        {
            Column col= value as Column;
            if (col != null)
            {
                // Handlers are attached before listeners hear about the column, so changes made in
                // their callbacks are passed on.
                this.ConnectToColumn(col);
            }
            base.OnInsertComplete(index, value);
            this.OnColumnInserted(index, value);
        }

        /// <summary>
        /// Resume raising <see cref="ExtendedCollection.CollectionChanged"/> events
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // Fires one change after the last resume, covering everything held back while
            // suspended.
            if (!this.IsSuspended)
            {
                this.OnChanged();
            }
        }

        /// <summary>
        /// Occurs after an element is removed from the <see cref="ColumnCollection"/> instance
        /// </summary>
        /// <param name="index">The index at which the value is being removed</param>
        /// <param name="value">The value that is being removed</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            Column col= value as Column;
            if(col != null)
            {
                // Detaching stops a removed column from raising grid events.
                this.DisconnectFromColumn(col);
            }
            base.OnRemoveComplete(index, value);  
            this.OnColumnRemoved(index, value);
        }

        #endregion
    }
}
