/*
 * Starts a WPF drag-and-drop of the selected rows of an Infragistics data presenter when the user
 * drags with the left mouse button. Each mouse move over the grid passes through a chain of guards
 * (frozen flag, global CanDrag switch, button state, scrollbar or thumb under the cursor, the grid
 * itself as source). Only then are the selected records' data items gathered into a List<T> and
 * handed to DoDragDrop under the format typeof(T), so drop targets must ask for that same type.
 */
using System;
using System.Collections.Generic;

using Infragistics.Windows.DataPresenter;
using System.Windows.Controls;
using Infragistics.Windows.Editors;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorleLin.Helper.WPF
{
    public sealed class XamDataGridDragManager<T> 
    {
        static XamDataGridDragManager()
        {
        }

        private XamDataPresenter _dataGrid;

        public XamDataGridDragManager(XamDataPresenter dataGrid)
        {
            _dataGrid = dataGrid;
            _dataGrid.PreviewMouseMove += dataGrid_PreviewMouseMove;
        }

        /// <summary>
        /// This is a static field of a generic class, so there is one flag per closed type T.
        /// Setting it on XamDataGridDragManager&lt;A&gt; does not freeze managers of
        /// XamDataGridDragManager&lt;B&gt;.
        /// </summary>
        public static bool FreezeAllManagers = false;

        private void dataGrid_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (FreezeAllManagers)
            {
                return;
            }

            if (!XamDataGridDragManagerGlobal.CanDrag)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            DataObject data = new DataObject();


            // Skipping moves over scrollbars and thumbs keeps scrollbar dragging and column
            // resizing from being taken over as a row drag.
            if (IsMouseOverScrollbar)
            {
                return;
            }
            if (e.OriginalSource is System.Windows.Controls.Primitives.Thumb)
            {
                return;
            }

			if (e.OriginalSource is Infragistics.Windows.DataPresenter.XamDataGrid)
			{
				return;
			}

			// Each selected record is cast to DataRecord and its DataItem to T, so the grid must
			// be bound to items of type T. An InvalidOperationException raised while collecting or
			// dragging is swallowed and that mouse move simply starts no drag.
			try
			{
				List<T> draggedItems = new List<T>();

				foreach (Record record in _dataGrid.SelectedItems.Records)
				{
					DataRecord dataRecord = (DataRecord)record;
					draggedItems.Add((T)dataRecord.DataItem);
				}

				data.SetData(typeof(T), draggedItems);

				// DoDragDrop runs until the drop finishes or is cancelled, offering move, copy,
				// link and scroll so the target can choose.
				DragDrop.DoDragDrop(_dataGrid, data, DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link | DragDropEffects.Scroll);
			}
			catch (InvalidOperationException)
			{ }
            
        }


        /// <summary>
        /// Hit-tests the grid at the current mouse position and walks up from the hit element until
        /// it finds a ScrollBar or runs out of parents. Visual and Visual3D nodes are walked
        /// through the visual tree, and other nodes, such as content elements, are walked through
        /// the logical tree.
        /// </summary>
        private bool IsMouseOverScrollbar
        {
            get
            {
                Point mousePosition = MouseUtilities.GetMousePosition(_dataGrid);

                // Hit test
                HitTestResult result = VisualTreeHelper.HitTest(_dataGrid, mousePosition);
                if (result == null)
                {
                    // Mouse is no longer over the DataGrid
                    return false;
                }

                DependencyObject resultObject = result.VisualHit;

                while (resultObject != null)
                {
                    if (resultObject is ScrollBar)
                    {
                        return true;
                    }

                    if (resultObject is System.Windows.Media.Visual || resultObject is System.Windows.Media.Media3D.Visual3D)
                    {
                        resultObject = VisualTreeHelper.GetParent(resultObject);
                    }
                    else
                    {
                        // This should cover the remaining content elements
                        resultObject = LogicalTreeHelper.GetParent(resultObject);
                    }
                }

                return false;
            }
        }
    }
}
