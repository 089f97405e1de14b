/*
 * Static helpers for a WPF RichTextBox editor that build, find, restyle, resize and cut tables
 * inside a FlowDocument. Most lookups start from a TextPointer or an element and walk up the chain
 * of TextElement parents until they reach a cell, row or table. Several of them read non-public
 * Table, TableRow and TableCell properties through reflection. IsSelectRange and OnCutColumns use
 * these lookups to turn the editor selection into a cell range. OnCutColumns then moves those
 * cells into a new table, styles it with RefreshTableStyle and puts its XAML on the clipboard.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.IO;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using RalmeNix.CommonUIControl.QuestionControl.EditHelper;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    /// <summary>
    /// Holds no state; every member is static and works only on the document objects passed in.
    /// </summary>
    public class FlowDocumentHelper
    {
        /// <summary>
        /// 包装文档块
        /// </summary>
        /// <param name="element">需要包装的文档块</param>
        /// <returns>一个节：Section。</returns>
        public static Section WarpSection(System.Windows.Documents.Block element)
        {
            // A null block gives a null result rather than an empty Section.
            if (element == null)
            {
                return null;
            }
            // The block becomes the only child of a new Section, which the caller must place into
            // a document itself.
            Section o = new Section();
            o.Blocks.Add(element);
            return o;
        }

        /// <summary>
        /// Returns true only when type is typeof(Table) and the position sits somewhere inside a
        /// TableCell or TableRow; for any other type it walks the whole ancestor chain and returns
        /// false.
        /// </summary>
        public static bool CheckElement(TextPointer insertionPosition, Type type)
        {
            // The walk stops at the first parent that is not a TextElement, such as the
            // FlowDocument itself.
            for (TextElement textElement = insertionPosition.Parent as TextElement; textElement != null; textElement = textElement.Parent as TextElement)
            {
                if (type == typeof(Table) && (textElement is TableCell || textElement is TableRow))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as CheckElement, but it starts from the logical parent of an embedded
        /// FrameworkElement, so it tells whether that element is hosted inside a table.
        /// </summary>
        public static bool CheckTable(FrameworkElement element, Type type)
        {
            for (TextElement textElement = element.Parent as TextElement; textElement != null; textElement = textElement.Parent as TextElement)
            {
                if (type == typeof(Table) && (textElement is TableCell || textElement is TableRow))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the column count of the table that holds the element, or 0 when type is not
        /// typeof(Table) or no table is reached above it.
        /// </summary>
        public static int GetCellCount(FrameworkElement element, Type type)
        {
            for (TextElement textElement = element.Parent as TextElement; textElement != null; textElement = textElement.Parent as TextElement)
            {
                if (type == typeof(Table) && (textElement is TableCell || textElement is TableRow))
                {
                    // Only the first cell or row found decides the result: from a cell the path
                    // climbs through row and row group to the table, and from a row it starts one
                    // step higher.
                    Table table = null;
                    if (textElement is TableCell)
                    {
                        TableRow tableRow = (textElement as TableCell).Parent as TableRow;
                        if (tableRow != null)
                        {
                            TableRowGroup tableRowGroup = tableRow.Parent as TableRowGroup;
                            if (tableRowGroup != null)
                            {
                                table = (tableRowGroup.Parent as Table);
                            }
                        }
                    }
                    if (textElement is TableRow)
                    {
                        TableRowGroup tableRowGroup = (textElement as TableRow).Parent as TableRowGroup;
                        if (tableRowGroup != null)
                        {
                            table = (tableRowGroup.Parent as Table);
                        }
                    }
                    if (table == null)
                    {
                        return 0;
                    }
                    // ColumnCount is not public on Table, so it is read through reflection with
                    // instance and non-public binding flags.
                    Type type2 = typeof(Table);
                    System.Reflection.PropertyInfo property = type2.GetProperty("ColumnCount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    return (int)property.GetValue(table, null);
                }
            }
            return 0;
        }

        /// <summary>
        /// 获取指定类型的文档元素。
        /// </summary>
        /// <param name="insertionPosition">插入位置。</param>
        public static T GetElement<T>(TextPointer insertionPosition) where T : TextElement
        {
            // Returns the nearest enclosing element of type T, checking the position's direct
            // parent first, so for T = TableCell inside a nested table the inner cell is returned.
            for (TextElement textElement = insertionPosition.Parent as TextElement; textElement != null; textElement = textElement.Parent as TextElement)
            {
                if (textElement is T)
                {
                    return (T)(object)textElement;
                }
            }
            // No matching ancestor yields null, since T is constrained to a reference type.
            return default(T);
        }
        /// <summary>
        /// 插入表格
        /// </summary>
        public static Table InsertTable(int rowCount, int columnCount)
        {
            // Builds a detached table with a single row group; rowCount 2 and columnCount 3 give 2
            // rows of 3 cells each, and a zero count leaves the group or its rows empty.
            Table table = new Table();
            TableRowGroup tableRowGroup = new TableRowGroup();
            for (int i = 0; i < rowCount; i++)
            {
                TableRow tableRow = new TableRow();
                for (int j = 0; j < columnCount; j++)
                {
                    // Each cell starts with its own empty Paragraph, which gives it a block to
                    // hold text.
                    Paragraph blockCollection = new Paragraph();
                    TableCell tableCell = new TableCell(blockCollection);
                    tableRow.Cells.Add(tableCell);
                }
                tableRowGroup.Rows.Add(tableRow);
            }
            table.RowGroups.Add(tableRowGroup);
            return table;
        }

        private static Thickness GetCellBorder(double thickness, int rowIndex, int columnIndex, int rowSpan, int columnSpan, int rowCount, int columnCount)
        {
            return new Thickness(thickness, thickness, columnIndex + columnSpan < columnCount ? 0 : thickness,
                  rowIndex + rowSpan < rowCount ? 0 : thickness);
        }

        /// <summary>
        /// Tells whether a non-empty selection spans whole rows of one table. Type "table" also
        /// needs it to run from the first cell of the first row to the last cell of the last row,
        /// while type "column" needs only the first and last row. On true, selectTable is that
        /// table; any other type string returns false.
        /// </summary>
        public static bool IsSelectRange(TextRange textRange, out Table selectTable, string type)
        {
            selectTable = null;
            // An empty range, with offset 0, is rejected before any lookup.
            if (textRange.Start.GetOffsetToPosition(textRange.End) < 1)
            {
                return false;
            }
            TableRow startRow = GetTableRowFromPosition(textRange.Start);
            TableRow endRow = GetTableRowFromPosition(textRange.End);
            TableCell startCell = GetTableCellFromPosition(textRange.Start);
            // The end cell is taken one insertion position back, because a selection that ends
            // right after a cell has its End beyond that cell's content; the start and end rows
            // are still taken from Start and End directly.
            TableCell endCell = GetTableCellFromPosition(textRange.End.GetNextInsertionPosition(LogicalDirection.Backward));
            // A range inside a single cell is neither a table nor a column selection; this also
            // returns false when both lookups are null.
            if (startCell == endCell)
            {
                return false;
            }
            // A row's owning Table and a cell's column index are non-public, so both are fetched
            // as PropertyInfo, and a missing one makes the method return false.
            Type tableRowType = typeof(TableRow);
            System.Reflection.PropertyInfo tablePropertyInfo = tableRowType.GetProperty("Table", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Type tableCellType = typeof(TableCell);
            System.Reflection.PropertyInfo columnIndexPropertyInfo =
                tableCellType.GetProperty("ColumnIndex", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (startRow == null || endRow == null || startCell == null || endCell == null || tablePropertyInfo == null)
            {
                return false;
            }
            if (columnIndexPropertyInfo == null)
            {
                return false;
            }
            var startTable = (Table)tablePropertyInfo.GetValue(startRow, null);
            var endTable = (Table)tablePropertyInfo.GetValue(endRow, null);
            var startColumnIndex = (int)columnIndexPropertyInfo.GetValue(startCell, null);
            var endColumnIndex = (int)columnIndexPropertyInfo.GetValue(endCell, null);
            // Both ends must belong to the same table, compared by reference.
            if (startTable != null && startTable == endTable)
            {
                // Only the first row group is checked: the start row must be its index 0 and the
                // end row its last index, e.g. rows 0 and 2 of a 3-row table.
                if ((decimal)startTable.RowGroups[0].Rows.IndexOf(startRow) == 0
                    && startTable.RowGroups[0].Rows.IndexOf(endRow) == startTable.RowGroups[0].Rows.Count - 1)
                {
                    // For a 3-row, 4-column table, a selection from row 0, column 0 to row 2,
                    // column 3 passes, because endRow.Cells.Count - 1 is 3.
                    if (type == "table")
                    {
                        if (startColumnIndex == 0
                            && endColumnIndex == (endRow.Cells.Count - 1))
                        {
                            selectTable = startTable;
                            return true;
                        }
                    }
                    else if (type == "column")
                    {
                        // A column selection here ignores which columns are covered; spanning from
                        // the first row to the last is enough.
                        selectTable = startTable;
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Returns the nearest enclosing Table of the position, or null when the position is not
        /// inside one.
        /// </summary>
        public static Table GetTableFromPosition(TextPointer position)
        {
            TextElement parent = position.Parent as TextElement;
            while (parent != null && !(parent is Table))
            {
                parent = parent.Parent as TextElement;
            }
            TextElement textElement = parent as Table;
            return textElement as Table;
        }

        /// <summary>
        /// Same upward walk as GetTableFromPosition, stopping at the nearest TableRow.
        /// </summary>
        public static TableRow GetTableRowFromPosition(TextPointer position)
        {
            TextElement parent = position.Parent as TextElement;
            while (parent != null && !(parent is TableRow))
            {
                parent = parent.Parent as TextElement;
            }
            TextElement textElement = parent as TableRow;
            return textElement as TableRow;
        }

        /// <summary>
        /// Same walk for the nearest TableCell; unlike the two walks above, it accepts a null
        /// position.
        /// </summary>
        public static TableCell GetTableCellFromPosition(TextPointer position)
        {
            // GetNextInsertionPosition returns null when no earlier insertion position exists, and
            // callers pass its result straight in.
            if (position == null)
            {
                return null;
            }
            TextElement parent = position.Parent as TextElement;
            while (parent != null && !(parent is TableCell))
            {
                parent = parent.Parent as TextElement;
            }
            TextElement textElement = parent as TableCell;
            return textElement as TableCell;
        }

        /// <summary>
        /// Cuts the selected columns of a table to the clipboard. The column range comes from the
        /// cell positions of the selection's start and end cells, and every row of the start row
        /// group gives up those cells. The removed cells form a new table that is serialized as
        /// XAML.
        /// </summary>
        public static void OnCutColumns(RichTextBox richTextBox)
        {
            TextPointer selectionStart = richTextBox.Selection.Start;
            TableCell cellStart = FlowDocumentHelper.GetTableCellFromPosition(selectionStart);
            // If the caret is outside a table, or its cell is not directly inside a row and row
            // group, nothing is cut.
            if (cellStart == null)
            {
                return;
            }
            TableRow rowStart = cellStart.Parent as TableRow;
            if (rowStart == null)
            {
                return;
            }
            TableRowGroup rowGroup1 = rowStart.Parent as TableRowGroup;
            if (rowGroup1 == null)
            {
                return;
            }
            // num and num2 are cell positions within their rows, not column indices; a caret with
            // no selection cuts only its own column, because num2 stays equal to num.
            int num = rowStart.Cells.IndexOf(cellStart);
            int num2 = num;
            if (!richTextBox.Selection.IsEmpty)
            {
                // As in IsSelectRange, the end cell is read one insertion position before
                // Selection.End.
                TextPointer nextInsertionPosition = richTextBox.Selection.End.GetNextInsertionPosition(LogicalDirection.Backward);
                TableCell tableCell = FlowDocumentHelper.GetTableCellFromPosition(nextInsertionPosition);
                if (tableCell == null)
                {
                    return;
                }
                TableRow tableRow = FlowDocumentHelper.GetTableRowFromPosition(nextInsertionPosition);
                if (tableRow == null)
                {
                    return;
                }
                TableRowGroup tableRowGroup = tableRow.Parent as TableRowGroup;
                // A selection that ends in another row group or table is ignored, so both
                // positions refer to the same rows.
                if (rowGroup1 != tableRowGroup)
                {
                    return;
                }
                num2 = tableRow.Cells.IndexOf(tableCell);
            }
            Table table = new Table();
            table.RowGroups.Add(new TableRowGroup());
            // The change block groups all the cell moves into a single undoable edit.
            using (richTextBox.DeclareChangeBlock())
            {
                for (int i = 0; i < rowGroup1.Rows.Count; i++)
                {
                    var row = new TableRow();
                    // Position num is removed on every pass because each removal shifts the next
                    // cell left. With num 1, num2 2 and cells a,b,c,d, the loop moves b and then
                    // c, which leaves a,d behind and gives the new row b,c.
                    for (int j = num; j <= num2; j++)
                    {
                        var collection = rowGroup1.Rows[i].Cells;
                        var cs = collection[num];
                        collection.Remove(cs);
                        row.Cells.Add(cs);
                    }
                    table.RowGroups[0].Rows.Add(row);
                }
                // If the start row is left with no cells, all of its cells were cut, and the
                // emptied table is removed from its parent's blocks.
                if (rowStart.Cells.Count == 0)
                {
                    var t = rowGroup1.Parent as Table;
                    t.SiblingBlocks.Remove(t);
                }
            }

            // The cut table gets the same styling as any edited table before it is wrapped in its
            // own FlowDocument for serialization.
            FlowDocumentHelper.RefreshTableStyle(table);
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.Blocks.Add(table);
            flowDocument = FlowDocumentFlag.RunSetLanguage(flowDocument);
            // The document returned by RunSetLanguage is serialized with XamlWriter and stored on
            // the clipboard in the XAML data format.
            string text = System.Windows.Markup.XamlWriter.Save(flowDocument);
            Clipboard.SetData(DataFormats.Xaml, text);
        }

        /// <summary>
        /// 为表格增加事件。
        /// </summary>
        /// <param name="doc">一个完整的文档。选择其子元素。</param>
        public static void AddTableEvent(FlowDocument doc)
        {
            // Only the document's direct logical children are visited, so a table nested inside a
            // Section, a list or another table gets no handler.
            var lst = System.Windows.LogicalTreeHelper.GetChildren(doc);
            if (lst != null)
            {
                foreach (var child in lst)
                {
                    if (child is Table)
                    {
                        var table = child as Table;
                        table.AllowDrop = true;

                        table.Focusable = true;
                        // Calling this twice on the same document attaches the handler twice.
                        table.KeyDown += table_KeyDown;
                    }
                }
            }
        }

        /// <summary>
        /// Marks the Delete key as handled, so handlers further along the bubbling route that skip
        /// handled events do not see it.
        /// </summary>
        private static void table_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 列更新或者行更新时调用。
        /// </summary>
        /// <param name="table">表格</param>
        /// <param name="oldRows">原来的行数</param>
        /// <param name="oldColumns">原来的列数</param>
        /// <param name="newRows">新的行数</param>
        /// <param name="newColumns">新的列数</param>
        public static void UpdateTableStruct(Table table, int oldRows, int oldColumns, int newRows, int newColumns)
        {
            // Resizes the first row group in place. Columns are adjusted on the existing rows
            // before rows are added or removed, so rows added afterwards already get newColumns
            // cells. Nothing changes when both counts match.
            if (oldRows == newRows && oldColumns == newColumns)
            {
                return;
            }
            {
                if (oldColumns > newColumns)
                {
                    for (int i = 0; i < table.RowGroups[0].Rows.Count; i++)
                    {
                        // Going from 5 to 3 columns drops the cells at positions 3 and 4 of every
                        // row.
                        table.RowGroups[0].Rows[i].Cells.RemoveRange(newColumns, oldColumns - newColumns);
                    }
                }
                else
                {
                    // Added cells are empty TableCells with no Paragraph, unlike the cells built
                    // by InsertTable.
                    for (int j = 0; j < table.RowGroups[0].Rows.Count; j++)
                    {
                        for (int k = 0; k < newColumns - oldColumns; k++)
                        {
                            table.RowGroups[0].Rows[j].Cells.Add(new TableCell());
                        }
                    }
                }
            }
            {
                if (oldRows > newRows)
                {
                    // Rows are cut from the end; going from 4 to 2 rows removes rows 2 and 3.
                    table.RowGroups[0].Rows.RemoveRange(newRows, oldRows - newRows);
                }
                else
                {
                    // Each new row gets newColumns empty cells, which matches the width set just
                    // above.
                    int newRow = (newRows - oldRows);
                    for (int i = 0; i < newRow; i++)
                    {
                        TableRow tr = new TableRow();
                        for (int j = 0; j < newColumns; j++)
                        {
                            tr.Cells.Add(new TableCell());
                        }
                        table.RowGroups[0].Rows.Add(tr);
                    }
                }
            }
        }

        /// <summary>
        /// 统一设置表格样式。当表格发生改变的时候调用。诸如增加行列，合并重构等。
        /// </summary>
        /// <param name="table">表格元素</param>
        public static void RefreshTableStyle(Table table)
        {
            // Draws a single-line grid: the table draws only its left and top edges and each cell
            // only its right and bottom edges, so neighbouring cells never draw the same edge
            // twice.
            table.BorderBrush = Brushes.Black;
            table.BorderThickness = new Thickness(1, 1, 0, 0);
            table.CellSpacing = 1;
            // Only the rows of the first row group are styled.
            for (int i = 0; i < table.RowGroups[0].Rows.Count; i++)
            {
                var row = table.RowGroups[0].Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                {
                    row.Cells[j].BorderBrush = Brushes.Black;
                    row.Cells[j].BorderThickness = new Thickness(0, 0, 1, 1);
                }
            }
        }

        private static void table_MouseLeave(object sender, MouseEventArgs e)
        {
            Console.WriteLine("Leave");
        }

        private static void LoadRTF(string rtf, RichTextBox richTextBox)
        {
            if (string.IsNullOrEmpty(rtf))
            {
                throw new ArgumentNullException();
            }
            var start = richTextBox.Document.ContentStart;
            var end = richTextBox.Document.ContentEnd;
            TextRange textRange = new TextRange(start, end);
            using (MemoryStream mem = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(mem))
                {
                    sw.Write(rtf);
                    sw.Flush();
                    //reset stream position
                    mem.Seek(0, SeekOrigin.Begin);
                    textRange.Load(mem, System.Windows.DataFormats.Rtf);
                }
            }
        }

        private static void SaveFile(string filename, RichTextBox richTextBox)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException();
            }
            // File.Create truncates an existing file, so only the new content is written.
            using (System.IO.FileStream fs = System.IO.File.Create(filename))
            {
                var start = richTextBox.Document.ContentStart;
                var end = richTextBox.Document.ContentEnd;
                var tr = new TextRange(start, end);
                string dataFormat = DataFormats.Text;
                string ext = System.IO.Path.GetExtension(filename);
                if (string.Compare(ext, ".xaml", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    dataFormat = DataFormats.Xaml;
                }
                else if (string.Compare(ext, ".rtf", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    dataFormat = DataFormats.Rtf;
                }
                tr.Save(fs, dataFormat);
            }
        }

        #region 查找封装

        /// <summary>
        /// 获得下一级对象
        /// </summary>
        public static T GetChildObject<T>(System.Windows.DependencyObject obj) where T : System.Windows.FrameworkElement
        {
            System.Windows.DependencyObject child = null;
            T grandChild = null;
            // Depth-first search of the visual tree: each child is tested, then its own subtree is
            // searched before the next sibling, and the first match of type T is returned, or null
            // when there is none.
            for (int i = 0; i <= System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                {
                    return (T)child;
                }
                else
                {
                    grandChild = GetChildObject<T>(child);
                    if (grandChild != null)
                        return grandChild;
                }
            }
            return null;
        }
        #endregion
    }
}
