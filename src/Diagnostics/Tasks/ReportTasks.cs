/*
 * Three report tasks each gather data from the active project, put it in a Hashtable and hand it
 * to a grid in a UI holder control through IUiInvoker. The two BuildImpl methods walk one metadata
 * table of the active node's module row by row. They report progress by calling InitProgress with
 * the row count, StepProgress for each row, and a final StepProgress in a finally block. Each
 * Execute gets its services from the provider and stops without output when a service, the holder
 * or the built table is null. Only the project report refreshes a grid that already exists.
 */
namespace Diagnostics.Tasks {
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using MetadataRowTable = App.Resources.PeFile.MetadataReader.MetadataTable;
    using MetadataToken = App.Resources.PeFile.MetadataReader;
    using TableKind = App.Resources.PeFile.MetadataReader.TableKind;
    internal partial class GroupedValuesTask : ReportTaskBase {
        /// <summary>
        /// Keeps the provider and informer for Execute, which looks up its services only when it
        /// runs.
        /// </summary>
        public GroupedValuesTask(string name, System.IServiceProvider serviceProvider, JalveVex.Info.Informer informer) : base(name, (string)ResourceStrings.GroupedValuesCaption()) {
            m_ServiceProvider = serviceProvider;
            m_Informer = informer;
        }
        /// <summary>
        /// Returns null for a null node. Otherwise it maps each column-1 value of the InterfaceImpl
        /// table to its column-0 values. A key seen once holds a boxed int and a key seen more
        /// often holds an ArrayList, so readers must handle both shapes. Example: rows (5,7),
        /// (6,7), (8,9) give 7 → [5,6] and 9 → 8.
        /// </summary>
        private System.Collections.Hashtable BuildImpl(ProjectNode x) {
            if (x != null) {
                MetadataRowTable props = x.GetModule().Metadata().GetTable(TableKind.InterfaceImpl);
                System.Collections.Hashtable result = new System.Collections.Hashtable();
                try {
                    this.InitProgress(props.RowCount());
                    for (int i = 0; i < props.RowCount(); ++i) {
                        int sectionKey = props.RowAt(i).GetCell(1).AsInt32();
                        int rowValue = props.RowAt(i).GetCell(0).AsInt32();
                        if (result.Contains(sectionKey)) {
                            object ro = result[sectionKey];
                            if (ro is System.Collections.ArrayList) {
                                ((System.Collections.ArrayList)result[sectionKey]).Add(rowValue);
                            } else {
                                // On the second value for a key, the stored int is unboxed into a
                                // new list ahead of the new value, which keeps row order. Later
                                // values take the ArrayList branch above.
                                System.Collections.ArrayList tmp = new System.Collections.ArrayList();
                                tmp.Add((int)ro);
                                tmp.Add(rowValue);
                                result[sectionKey] = tmp;
                            }
                        } else {
                            result[sectionKey] = rowValue;
                        }
                        this.StepProgress(i);
                    }
                } finally {
                    // Steps to the full count even if reading a row throws. The exception still
                    // propagates, so no table is returned.
                    this.StepProgress(base.GetProgressSteps());
                }
                return result;
            }
            return null;
        }
        protected override void Execute() {
            IProjectNodeService fgs = (IProjectNodeService)m_ServiceProvider.GetService(typeof(IProjectNodeService));
            if (fgs != null) {
                ProjectNode _Source = fgs.GetActiveNode();
                // The status is set before the table is built. A null node gives a null format
                // argument, and a node that is not a ProjectItemNode makes the cast throw.
                base.InitStatusMessage(string.Format((string)ResourceStrings.GroupedValuesStatus(), ((ProjectItemNode)_Source)?.GetSourceName()));
                System.Collections.Hashtable _RowValues4SectionKeys = BuildImpl(_Source);
                if (_RowValues4SectionKeys != null) {
                    IUiInvoker stpgs = (IUiInvoker)m_ServiceProvider.GetService(typeof(IUiInvoker));
                    if (stpgs != null) {
                        string tabGridHolderCtrlName = base.GetName();
                        System.Windows.Forms.Control _Holder = stpgs.GetImplementation(tabGridHolderCtrlName, m_Informer.GetGroupedValuesBrowserUid(), typeof(System.Windows.Forms.Control), true) as System.Windows.Forms.Control;
                        // A grid is added only to an empty holder, so running again leaves the
                        // existing grid unchanged and the new table unused.
                        if (_Holder != null && _Holder.Controls.Count == 0) {
                            // AddFlyGrid runs through the invoker with the holder, the node, the
                            // grid type and the table, in that order.
                            stpgs.Invoke(new JalveVex.Info.Informer.AddFlyGridDelegate(m_Informer.AddFlyGrid), new object[] { _Holder, _Source, JalveVex.Info.Informer.FlyGridType.ClassesFieldsTablePage, _RowValues4SectionKeys });
                        }
                    }
                }
            }
        }
    }
    internal partial class FlaggedValuesTask : ReportTaskBase {
        public FlaggedValuesTask(string name, System.IServiceProvider serviceProvider, JalveVex.Info.Informer informer) : base(name, (string)ResourceStrings.FlaggedValuesCaption()) {
            m_ServiceProvider = serviceProvider;
            m_Informer = informer;
        }
        private System.Collections.Hashtable BuildImpl(ProjectNode x) {
            if (x != null) {
                // Unlike the grouped task, each row here yields at most one entry, so every value
                // is a plain int.
                MetadataRowTable props = x.GetModule().Metadata().GetTable(TableKind.TypeDef);
                System.Collections.Hashtable result = new System.Collections.Hashtable();
                try {
                    this.InitProgress(props.RowCount());
                    for (int i = 0; i < props.RowCount(); ++i) {
                        int elementKnd = props.RowAt(i).GetCell(0).AsInt32();
                        // Keeps rows whose column-0 value has bit 0x20 clear. For example,
                        // 0x100001 & 0x20 is 0, so that row is kept, while 0x21 is skipped.
                        if (0 == (elementKnd & 0x20)) {
                            // The key is the token built from the TypeDef table kind and the loop
                            // index i, and the value is column 3 of the same row.
                            result[MetadataToken.MakeToken(TableKind.TypeDef, i)] = props.RowAt(i).GetCell(3).AsInt32();
                        }
                        this.StepProgress(i);
                    }
                } finally {
                    this.StepProgress(base.GetProgressSteps());
                }
                return result;
            }
            return null;
        }
        protected override void Execute() {
            IProjectNodeService fgs = (IProjectNodeService)m_ServiceProvider.GetService(typeof(IProjectNodeService));
            if (fgs != null) {
                ProjectNode _Source = fgs.GetActiveNode();
                base.InitStatusMessage(string.Format((string)ResourceStrings.FlaggedValuesStatus(), ((ProjectItemNode)_Source)?.GetSourceName()));
                System.Collections.Hashtable _RowValues4SectionKeys = BuildImpl(_Source);
                if (_RowValues4SectionKeys != null) {
                    IUiInvoker stpgs = (IUiInvoker)m_ServiceProvider.GetService(typeof(IUiInvoker));
                    if (stpgs != null) {
                        string tabGridHolderCtrlName = base.GetName();
                        System.Windows.Forms.Control _Holder = stpgs.GetImplementation(tabGridHolderCtrlName, m_Informer.GetFlaggedValuesBrowserUid(), typeof(System.Windows.Forms.Control), true) as System.Windows.Forms.Control;
                        if (_Holder != null && _Holder.Controls.Count == 0) {
                            stpgs.Invoke(new JalveVex.Info.Informer.AddFlyGridDelegate(m_Informer.AddFlyGrid), new object[] { _Holder, _Source, JalveVex.Info.Informer.FlyGridType.ClassesTablePage, _RowValues4SectionKeys });
                        }
                    }
                }
            }
        }
    }
    internal partial class ProjectReportTask : ReportTaskBase {
        /// <summary>
        /// track_hits decides whether a multi-node project is reported whole or only through its
        /// active node.
        /// </summary>
        public ProjectReportTask(string name, System.IServiceProvider serviceProvider, JalveVex.Info.Informer informer, bool track_hits) : base(name, (string)ResourceStrings.ProjectReportCaption()) {
            m_ServiceProvider = serviceProvider;
            m_Informer = informer;
            m_TrackHits = track_hits;
        }
        protected override void Execute() {
            IProjectNodeService flyService = (IProjectNodeService)m_ServiceProvider.GetService(typeof(IProjectNodeService));
            if (flyService != null) {
                ProjectNode Main_source = flyService.GetActiveNode();
                ProjectNode[] _Sources = flyService.GetAllNodes();
                // Without hit tracking, several nodes are narrowed to the active node. Example: 3
                // nodes and m_TrackHits false give one node, and the status then shows that node's
                // source name. A null active node keeps all nodes.
                if ((Main_source != null) && (_Sources.Length > 1) && (!m_TrackHits)) {
                    _Sources = new ProjectNode[] { Main_source };
                }
                JalveVex.ILOMD.Options.Project Project = flyService.GetProject();
                // The status line uses the single node's source name for one source and the project
                // name otherwise.
                base.InitStatusMessage(string.Format((string)ResourceStrings.ProjectReportStatus(), _Sources.Length != 1 ? Project.GetName() : ((ProjectItemNode)_Sources[0]).GetSourceName()));
                // This task is passed to the builder together with the chosen nodes. A null result
                // ends Execute without touching the UI.
                System.Collections.Hashtable Tooltips = HierarchyBuilder.BuildForRcInfo(_Sources, this);
                if (Tooltips != null) {
                    IUiInvoker mainWinTreeViewsProvider = (IUiInvoker)m_ServiceProvider.GetService(typeof(IUiInvoker));
                    if (mainWinTreeViewsProvider != null) {
                        string tabGridHolderCtrlName = base.GetName();
                        System.Windows.Forms.Control RefCtrlInfoHolder = mainWinTreeViewsProvider.GetImplementation(tabGridHolderCtrlName, m_Informer.GetProjectReportBrowserUid(), typeof(System.Windows.Forms.Control), true) as System.Windows.Forms.Control;
                        if (RefCtrlInfoHolder != null) {
                            ViewNode RefCtrlInfoView = null;
                            // On the first run, the view comes back from AddFlyGrid, which gets no
                            // node because the table may cover several nodes.
                            if (RefCtrlInfoHolder.Controls.Count == 0) {
                                RefCtrlInfoView = (ViewNode)mainWinTreeViewsProvider.Invoke(new JalveVex.Info.Informer.AddFlyGridDelegate(m_Informer.AddFlyGrid), new object[] { RefCtrlInfoHolder, null, JalveVex.Info.Informer.FlyGridType.RefCtrlInfoTablePage, Tooltips });
                            } else {
                                // Later runs reuse the holder's first child. The as-cast yields
                                // null if that child is not a ViewNode.
                                RefCtrlInfoView = (object)RefCtrlInfoHolder.Controls[0] as ViewNode;
                            }
                            // In both branches the view is updated with the new table on the
                            // invoker, so repeated runs refresh the shown data instead of keeping
                            // the first result.
                            mainWinTreeViewsProvider.Invoke(new UpdateRefCtrlInfoTablePageDelegate(HierarchyBuilder.UpdateRefCtrlInfoTablePage), new object[] { RefCtrlInfoView, Tooltips });
                        }
                    }
                }
            }
        }
    }
}
