/*
 * Rewrites tables in a XAML flow-content fragment so that each cell covers one row and one column
 * and short rows are padded. CorrectTableStructure wraps the fragment in a FlowDocument root and
 * parses it. For the first row group of each top-level Table, it calls SplitCell on spanned cells
 * and then CorrectColumnsCount to pad rows. Only when something changed is the document saved back
 * to XAML with the wrapper tags removed; otherwise, and on a parse failure, the input string is
 * returned as it was.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QuestionControl.EditHelper
{
    public class TextRangeEditTables
    {
        /// <summary>
        /// 修正表格异常结构(拆分异常单元格)
        /// </summary>
        internal static string CorrectTableStructure(string doc)
        {
            FlowDocument flowDocument = null;
            //判断表格是否合法
            if (!doc.Contains("<Table"))
            {
                return doc;
            }
            // The fragment has no root or namespace of its own, so it is wrapped to make it
            // parseable as a FlowDocument.
            string document = @"<FlowDocument xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">" + doc + @"</FlowDocument>";
            try
            {
                flowDocument =
                    (FlowDocument)System.Windows.Markup.XamlReader.Parse(document);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "文档转换错误", ex.ToString());
            }
            if (flowDocument == null) return doc;
            if (flowDocument.Blocks.Count < 1) return doc;

            bool mergeFlag = false;
            // Determin if there are uncorrect table structures in the table
            // There are two possible structural errors:
            // 1. One cell occupies more than 1 column or row
            // 2. Rows have different columns
            Block[] blocks = flowDocument.Blocks.ToArray<Block>();
            // Declared outside the table loop, so the widest row of an earlier table also sets the
            // padding target for later tables.
            int maxColumnsCount = 0;
            for (int j = 0; j < blocks.Length; j++)
            {
                // This is an exact type check, so only top-level Table blocks are examined.
                if (blocks[j].GetType() != typeof(Table))
                {
                    continue;
                }
                Table subTable = blocks[j] as Table;

                // Correct uncoordinated columns and cells that occupy more than 1 column or row
                for (int i = 0; i < subTable.RowGroups[0].Rows.Count; i++)
                {
                    int cellsCount = 0;
                    TableRow row = subTable.RowGroups[0].Rows[i];
                    for (int j1 = 0; j1 < row.Cells.Count; j1++)
                    {
                        if (row.Cells[j1].RowSpan > 1 || row.Cells[j1].ColumnSpan > 1)
                        {
                            SplitCell(subTable, row, row.Cells[j1], i, j1, row.Cells[j1].ColumnSpan, row.Cells[j1].RowSpan);
                            mergeFlag = true;
                        }
                        // After SplitCell the cell's ColumnSpan is already 1, and the inserted
                        // cells are visited later because row.Cells.Count grows. cellsCount
                        // therefore ends as the row's final cell count.
                        cellsCount += row.Cells[j1].ColumnSpan;
                    }
                    maxColumnsCount = maxColumnsCount > cellsCount ? maxColumnsCount : cellsCount;
                }
                // Because || short-circuits, CorrectColumnsCount runs only while mergeFlag is
                // still false; once a split has happened in this table or an earlier one, no table
                // after that point is padded.
                mergeFlag = mergeFlag || CorrectColumnsCount(subTable, maxColumnsCount);
            }
            // If table structure is right, stop
            if (!mergeFlag) return doc;

            // Save correct table to XML string
            flowDocument = FlowDocumentFlag.RunSetLanguage(flowDocument);
            string xaml = System.Windows.Markup.XamlWriter.Save(flowDocument);
            xaml = xaml.Replace(@"<FlowDocument xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">", "");
            xaml = xaml.Replace(@"</FlowDocument>", "");
            return xaml;
        }

        /// <summary>
        /// 拆分异常单元格
        /// </summary>
        internal static void SplitCell(Table table, TableRow row, TableCell cell, int rowIndex, int cellIndex, int columnSpan, int rowSpan)
        {
            // Example: a cell at index 1 with ColumnSpan 3 and RowSpan 2 gets empty cells inserted
            // at indexes 2 and 3, which leaves cellIndex at 3. The next row then gets a single
            // empty cell inserted at index 3.
            if (columnSpan > 1)
                for (int currentColSpan = 0; currentColSpan < columnSpan - 1; currentColSpan++)
                {
                    cellIndex++;
                    var cell2 = new TableCell();
                    row.Cells.Insert(cellIndex, cell2);
                }
            if (columnSpan > 1) cell.ColumnSpan = 1;
            if (rowSpan > 1)
                for (int currentRowSpan = 0; currentRowSpan < rowSpan - 1; currentRowSpan++)
                {
                    rowIndex++;
                    var cell2 = new TableCell();
                    table.RowGroups[0].Rows[rowIndex].Cells.Insert(cellIndex, cell2);
                }
            if (rowSpan > 1) cell.RowSpan = 1;
        }

        /// <summary>
        /// 校准表格列数
        /// </summary>
        internal static bool CorrectColumnsCount(Table table, int columnsCount)
        {
            bool result = false;
            for (int i = 0; i < table.RowGroups[0].Rows.Count; i++)
            {
                TableRow row = table.RowGroups[0].Rows[i];
                // Compares raw cell counts, not summed spans. With columnsCount 4, for example, a
                // two-cell row gets two empty cells appended at its end.
                if (row.Cells.Count < columnsCount)
                {
                    int missingCount = columnsCount - row.Cells.Count;
                    for (int j = 0; j < missingCount; j++)
                    {
                        row.Cells.Add(new TableCell());
                        result = true;
                    }
                }
            }
            return result;
        }
    }
}
