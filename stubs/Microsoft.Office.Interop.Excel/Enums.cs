// Stand-in of Excel's interop assembly (Microsoft.Office.Interop.Excel): the enum members that
// callers name, with Excel's values.
namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167
    }

    public enum XlAutoFilterOperator
    {
        xlAnd = 1
    }

    public enum XlConsolidationFunction
    {
        xlAverage = -4106,
        xlCount = -4112,
        xlMax = -4136,
        xlMin = -4139,
        xlSum = -4157
    }

    public enum XlSummaryRow
    {
        xlSummaryBelow = 1
    }
}
